namespace SqlAdapter
{
    /// <summary>
    /// An entry of the character's contact list.
    /// </summary>
    public class MyContacts
    {
        public string ContactName;
    }
}
