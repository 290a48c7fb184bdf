namespace SqlAdapter
{
    /// <summary>
    /// A mail.
    /// </summary>
    public class Mail
    {
    }
}
