/*
 * Holds one drone's state as plain data: its ids, the owning character and ship, the static item
 * it comes from, its selected target, equipment, movement, position and angle, its shield and
 * armor, and its standing toward the player together with a related flag.
 */
using System.Collections.Generic;

namespace SqlAdapter
{
    /// <summary>
    /// A drone launched from a ship: its owner, slot, item, target, equipment, movement and values.
    /// </summary>
    public class Drone
    {
        public int Id;
        public int ShipId;
        public int IdOfDroneForCurrentShip;
        public string CharacterName { get; set; }
        public string ShipName;
        public int ViewType;
        public Item DroneItem;
        public Target CurrentSelectedTarget { get; set; }
        public List<ShipEquipment> UserShipEquipment = new List<ShipEquipment>();
        public MoveInfo Move = new MoveInfo();
        public double X { get; set; }
        public double Y { get; set; }
        public double CurrentAngle { get; set; }
        public float CurrentArmor;
        public float CurrentShield;
        public int StandingForPlayer { get; set; }
        public bool StandingNeedUpdate { get; set; }
    }
}
