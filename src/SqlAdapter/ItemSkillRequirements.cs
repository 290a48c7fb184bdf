namespace SqlAdapter
{
    /// <summary>
    /// The skills an item needs: up to three, each with its level.
    /// </summary>
    public class ItemSkillRequirements
    {
        public string PrimarySkill;
        public int PrimarySkillLevel;
        public string SecondarySkill;
        public int SecondarySkillLevel;
        public string TertiarySkill;
        public int TertiarySkillLevel;
    }
}
