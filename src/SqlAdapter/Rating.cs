namespace SqlAdapter
{
    /// <summary>
    /// A rating entry.
    /// </summary>
    public class Rating
    {
    }
}
