using System.Collections.Generic;

namespace SqlAdapter
{
    /// <summary>
    /// Update of some equipment slots of another ship or a drone.
    /// </summary>
    public class ModulesWithTarget
    {
        public SpaceObjectType ObjectType;
        public string CharacterName;
        public string ShipName;
        public List<ShipEquipment> SlotsForUpdate = new List<ShipEquipment>();
    }
}
