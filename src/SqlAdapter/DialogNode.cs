using System.Collections.Generic;

namespace SqlAdapter
{
    /// <summary>
    /// A node of an NPC dialog: the NPC text ids, the phrases the player can choose and the mission it speaks of.
    /// </summary>
    public class DialogNode
    {
        public string NodeName;
        public List<string> Phrases = new List<string>();
        public List<string> CurrentNodeTextId = new List<string>();
        public MissionInfo CurrentMission;
        public Agent NPC;
    }
}
