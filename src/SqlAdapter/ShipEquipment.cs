using System;

namespace SqlAdapter
{
    /// <summary>
    /// An equipment slot of a ship or drone: the fitted item, whether it works now, its last start and its target.
    /// </summary>
    public class ShipEquipment
    {
        public int SlotId;
        public Item Item;
        public bool IsActiveNow { get; set; }
        public DateTime LastUpdate { get; set; }
        public Target Target { get; set; }
    }
}
