namespace SqlAdapter
{
    /// <summary>
    /// A contact of the character and whether it is online.
    /// </summary>
    public class Contact
    {
        public string CharacterName;
        public bool IsOnline { get; set; }
    }
}
