namespace SqlAdapter
{
    /// <summary>
    /// Values of an equipment item: its slot size and the energy one run takes.
    /// </summary>
    public class ItemEquipment : ItemSkillRequirements
    {
        public int Size;
        public float EnergyNeed;
        /// <summary>
        /// What the item adds to its ship: shield, energy, fuel or armor points, cargo volume or
        /// cabin places, as its group says.
        /// </summary>
        public double Capacity;
    }
}
