using System.Collections.Generic;

namespace SqlAdapter
{
    /// <summary>
    /// The wreck of a destroyed ship.
    /// </summary>
    public class Wreck : DraggableLoot
    {
        public int ViewType;
        public List<CommonItem> ItemsForLoot;
    }
}
