namespace SqlAdapter
{
    /// <summary>
    /// A skill of the character and its level.
    /// </summary>
    public class UserSkill
    {
        public string SkillName;
        public int Level;
    }
}
