namespace SqlAdapter
{
    /// <summary>
    /// A corporation of NPCs.
    /// </summary>
    public class Corporation
    {
        public string Name;
    }
}
