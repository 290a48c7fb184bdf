namespace SqlAdapter
{
    /// <summary>
    /// An item stack: name, count and hit points.
    /// </summary>
    public class CommonItem : ICommonItem
    {
        public string ItemName { get; set; }
        public int Count { get; set; }
        public int CurrentHP { get; set; }
    }
}
