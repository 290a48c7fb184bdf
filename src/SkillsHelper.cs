using System.Collections.Generic;
using System.Linq;
using SqlAdapter;

/// <summary>
/// Whether the character has the skills an item needs.
/// </summary>
internal static class SkillsHelper
{
    /// <summary>
    /// True when every skill the item needs is learned at its level at least.
    /// </summary>
    public static bool CheckAvailableWorkWithItem(List<UserSkill> skills, Item item)
    {
        foreach (var need in GetNeededSkills(item))
        {
            if (!skills.Any(s => s.SkillName == need.Key && s.Level >= need.Value))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The skills the item needs, by name, with their levels.
    /// </summary>
    internal static List<KeyValuePair<string, int>> GetNeededSkills(Item item)
    {
        var result = new List<KeyValuePair<string, int>>();
        foreach (ItemSkillRequirements needs in new ItemSkillRequirements[] { item.ItemEquipment, item.ItemShipValue, item.ItemSkill, item.ItemProductionScheme })
        {
            if (needs != null)
            {
                Add(result, needs.PrimarySkill, needs.PrimarySkillLevel);
                Add(result, needs.SecondarySkill, needs.SecondarySkillLevel);
                Add(result, needs.TertiarySkill, needs.TertiarySkillLevel);
            }
        }
        return result;
    }

    private static void Add(List<KeyValuePair<string, int>> list, string skill, int level)
    {
        if (!string.IsNullOrEmpty(skill))
        {
            list.Add(new KeyValuePair<string, int>(skill, level));
        }
    }
}
