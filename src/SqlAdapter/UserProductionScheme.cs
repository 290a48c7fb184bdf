namespace SqlAdapter
{
    /// <summary>
    /// A production scheme of the character.
    /// </summary>
    public class UserProductionScheme
    {
    }
}
