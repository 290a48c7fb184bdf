namespace SqlAdapter
{
    /// <summary>
    /// A player character: name, portrait, wallet, where it is and its current ship.
    /// </summary>
    public class Character
    {
        public string Name;
        public int AvatarId;
        public int Wallet;
        public bool InStation;
        public Ship CurrentShip;
        public int InstanceID;
        public int SystemID;
        public double X;
        public double Y;
    }
}
