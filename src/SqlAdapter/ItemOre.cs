namespace SqlAdapter
{
    /// <summary>
    /// Values of an ore item.
    /// </summary>
    public class ItemOre
    {
    }
}
