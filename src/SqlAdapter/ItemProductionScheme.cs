namespace SqlAdapter
{
    /// <summary>
    /// Values of a production scheme item.
    /// </summary>
    public class ItemProductionScheme : ItemSkillRequirements
    {
    }
}
