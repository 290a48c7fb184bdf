namespace SqlAdapter
{
    /// <summary>
    /// Values of a skill item.
    /// </summary>
    public class ItemSkill : ItemSkillRequirements
    {
    }
}
