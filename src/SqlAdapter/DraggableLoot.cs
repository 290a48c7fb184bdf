namespace SqlAdapter
{
    /// <summary>
    /// An object in space that can be looted: its position and owner.
    /// </summary>
    public class DraggableLoot : BaseInstanceSpaceObject
    {
        public double X;
        public double Y;
        public string OwnerCharacterName;
        public string OwnerShipName;
        /// <summary>
        /// Loot range in world units (the UI shows 100 times that as metres).
        /// </summary>
        public const double LootRange = 1d;

        /// <summary>
        /// True when the loot has no owner or belongs to the given character and ship.
        /// </summary>
        public bool NotOtherOwner(string characterName, string shipName)
        {
            return string.IsNullOrEmpty(OwnerCharacterName) || (OwnerCharacterName == characterName && OwnerShipName == shipName);
        }

        /// <summary>
        /// True when the point is within loot range of the object.
        /// </summary>
        public bool RangeIsAvailableForLoot(float x, float y)
        {
            return MathHelper.GetDistanceBetweenTwoPoints(X, Y, x, y) <= LootRange;
        }
    }
}
