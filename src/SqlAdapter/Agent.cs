namespace SqlAdapter
{
    /// <summary>
    /// An NPC agent: name, corporation, level and portrait.
    /// </summary>
    public class Agent
    {
        public string Name;
        public Corporation Corporation;
        public int AgentLevel;
        public int AvatarId;
    }
}
