namespace SqlAdapter
{
    /// <summary>
    /// A passenger on the ship, in a cabin or in a capsule in the cargo.
    /// </summary>
    public class Passenger
    {
        public string Name;
        public bool InCapsule;
    }
}
