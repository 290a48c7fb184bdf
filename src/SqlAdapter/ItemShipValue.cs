namespace SqlAdapter
{
    /// <summary>
    /// Values of a ship item: its view type and hull armor.
    /// </summary>
    public class ItemShipValue : ItemSkillRequirements
    {
        public int ViewType;
        public float Armor;
    }
}
