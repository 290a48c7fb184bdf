namespace SqlAdapter
{
    /// <summary>
    /// The production lines of a station.
    /// </summary>
    public class ProductionLine
    {
    }
}
