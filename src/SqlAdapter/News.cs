namespace SqlAdapter
{
    /// <summary>
    /// A news entry.
    /// </summary>
    public class News
    {
    }
}
