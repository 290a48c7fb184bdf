namespace SqlAdapter
{
    /// <summary>
    /// A skill being learned.
    /// </summary>
    public class LearningSkill
    {
    }
}
