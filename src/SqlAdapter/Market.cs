namespace SqlAdapter
{
    /// <summary>
    /// A market entry.
    /// </summary>
    public class Market
    {
    }
}
