namespace SqlAdapter
{
    /// <summary>
    /// A bot ship that appears in the location, with its pilot.
    /// </summary>
    public class SpawnMob
    {
        public Ship Ship;
        public Character Character;
    }
}
