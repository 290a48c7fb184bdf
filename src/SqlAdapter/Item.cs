namespace SqlAdapter
{
    /// <summary>
    /// A static item: its name, group, quality and volume, with the record of its kind (the others are null).
    /// </summary>
    public class Item
    {
        public string Name;
        public ItemGroupEnum Group;
        public int Quality;
        public double Volume;
        public ItemEquipment ItemEquipment;
        public ItemOre ItemOre;
        public ItemProductionScheme ItemProductionScheme;
        public ItemShipValue ItemShipValue;
        public ItemSkill ItemSkill;
    }
}
