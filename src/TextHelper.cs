using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using SqlAdapter;

/// <summary>
/// The UI's texts; those kept as data are in Data/Texts.json beside the client.
/// </summary>
internal static class TextHelper
{
    private class TextsData
    {
        public Dictionary<string, string> Dialog = new Dictionary<string, string>();
        public List<string> Story = new List<string>();
        public List<List<string>> Classes = new List<List<string>>();
        public List<string> Names = new List<string>();
        public List<string> NameSuffixes = new List<string>();
        public Dictionary<string, string> Groups = new Dictionary<string, string>();
        public Dictionary<string, string> Parameters = new Dictionary<string, string>();
        public Dictionary<string, string> TargetTypes = new Dictionary<string, string>();
    }

    private static TextsData _texts;
    private static readonly Random Random = new Random();
    private static readonly Regex MissionTag = new Regex("{(Station|Item|Count|Reward)}");

    private static TextsData Texts
    {
        get
        {
            if (_texts == null)
            {
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Texts.json");
                _texts = JsonConvert.DeserializeObject<TextsData>(File.ReadAllText(path));
            }
            return _texts;
        }
    }

    private static string Get(Dictionary<string, string> texts, string key)
    {
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }

    /// <summary>
    /// The label of an info panel row.
    /// </summary>
    public static string GetParameterTextForInfoPanel(InfoParameterType type)
    {
        return Get(Texts.Parameters, type.ToString());
    }

    public static string GetNeededSkillFormat(string skill, int level)
    {
        return skill.Split('#')[0] + " (уровень " + level + ")";
    }

    /// <summary>
    /// The dialog text of that id; an unknown id is shown as it is.
    /// </summary>
    public static string GetDialogTextById(string id)
    {
        return Get(Texts.Dialog, id);
    }

    /// <summary>
    /// True when the text of that id holds mission tags.
    /// </summary>
    public static bool IsStringWithFormat(string id)
    {
        return MissionTag.IsMatch(GetDialogTextById(id));
    }

    public static string GetMissionInfoText(MissionInfo mission)
    {
        return "Задание: " + mission.Name + "\nСтанция назначения: " + mission.TargetStationName
            + (string.IsNullOrEmpty(mission.ItemName) ? string.Empty : "\nГруз: " + mission.ItemName + " x" + mission.Count)
            + "\nНаграда: " + mission.Reward + " кр.";
    }

    public static string GetInfoTextByItem(Item item, bool withVolume = true)
    {
        var text = GetNameOfItemGroupForMarket(item.Group) + ": " + item.Name.Split('#')[0] + ", уровень " + item.Quality;
        if (withVolume)
        {
            text += "\n" + GetParameterTextForInfoPanel(InfoParameterType.Volume) + ": " + item.Volume;
        }
        return text;
    }

    public static string GetNameOfItemGroupForMarket(ItemGroupEnum group)
    {
        return Get(Texts.Groups, group.ToString());
    }

    /// <summary>
    /// The target types a drone of that group accepts.
    /// </summary>
    public static string GetTargetsTextForDroneType(ItemGroupEnum droneGroup)
    {
        return string.Join(", ", Enum.GetValues(typeof(SpaceObjectType)).Cast<SpaceObjectType>()
            .Where(t => DronesRules.CurrentTargetForDroneIsCorrect(t, droneGroup))
            .Select(t => Get(Texts.TargetTypes, t.ToString())));
    }

    /// <summary>
    /// A random character name.
    /// </summary>
    public static string GetNewName()
    {
        return Texts.Names[Random.Next(Texts.Names.Count)] + Texts.NameSuffixes[Random.Next(Texts.NameSuffixes.Count)];
    }

    /// <summary>
    /// The name of start class 0..6, with its description when asked.
    /// </summary>
    public static string GetClassText(int classIndex, bool withDescription)
    {
        var text = Texts.Classes[classIndex];
        return withDescription ? text[0] + "\n" + text[1] : text[0];
    }

    /// <summary>
    /// The text of story step 1..5; any other step has none (the story is over).
    /// </summary>
    public static string GetStartStoryText(int step)
    {
        return step >= 1 && step <= Texts.Story.Count ? Texts.Story[step - 1] : string.Empty;
    }
}
