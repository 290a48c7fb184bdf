using SqlAdapter;

/// <summary>
/// Fills the mission tags of a dialog line.
/// </summary>
internal static class MissionHelper
{
    public static string GetMissionTagText(string id, string text, MissionInfo mission)
    {
        return text.Replace("{Station}", mission.TargetStationName)
            .Replace("{Item}", mission.ItemName)
            .Replace("{Count}", mission.Count.ToString())
            .Replace("{Reward}", mission.Reward.ToString());
    }
}
