using System.Collections.Generic;

namespace SqlAdapter
{
    /// <summary>
    /// A container dropped in space.
    /// </summary>
    public class Container : DraggableLoot
    {
        public string CharacterName { get; set; }
        public bool IsNewObject;
        public List<CommonItem> ItemsForLoot;
    }
}
