using System.Collections.Generic;

namespace SqlAdapter
{
    /// <summary>
    /// A ship of a character: its owner, hangar, location and fitted equipment.
    /// </summary>
    public class Ship
    {
        public string CharacterName;
        public string ShipName;
        public string ShipType;
        public int ShipId;
        public int ViewType;
        public int HangarNumber;
        public int InstanceID;
        public int SystemID;
        public List<ShipEquipment> UserShipEquipment = new List<ShipEquipment>();
        public ShipCurrentValues ShipCurrentValues;
    }
}
