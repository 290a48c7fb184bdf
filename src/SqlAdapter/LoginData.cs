namespace SqlAdapter
{
    /// <summary>
    /// Login of the account.
    /// </summary>
    public class LoginData
    {
        public string Name = string.Empty;
    }
}
