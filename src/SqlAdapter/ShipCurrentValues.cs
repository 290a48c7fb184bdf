namespace SqlAdapter
{
    /// <summary>
    /// Current armor, shield, energy and fuel of a ship.
    /// </summary>
    public class ShipCurrentValues
    {
        public string CharacterName;
        public string ShipName;
        public float CurrentArmor;
        public float CurrentShield;
        public float CurrentEnergy;
        public float CurrentFuel;
    }
}
