namespace SqlAdapter
{
    /// <summary>
    /// A feedback or vote entry: its text and who wrote it.
    /// </summary>
    public class Feedback
    {
        public string Text;
        public string CharacterName;
    }
}
