using System;
using System.Collections.Generic;

namespace SqlAdapter
{
    /// <summary>
    /// An asteroid, or a part of one, with the items a scan found in it.
    /// </summary>
    public class Asteroid : DraggableLoot
    {
        public int ViewType;
        public bool IsPartOfAsteroid;
        public List<CommonItem> ItemsForLoot { get; set; }
        public DateTime ScanTime { get; set; }
    }
}
