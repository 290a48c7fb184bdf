namespace SqlAdapter
{
    /// <summary>
    /// A running production.
    /// </summary>
    public class CurrentProduction
    {
    }
}
