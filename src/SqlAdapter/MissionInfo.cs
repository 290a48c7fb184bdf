namespace SqlAdapter
{
    /// <summary>
    /// A mission of an agent.
    /// </summary>
    public class MissionInfo
    {
        public string Name;
        public MissionType MissionType;
        public string TargetStationName;
        public string ItemName;
        public int Count;
        public int Reward;
    }
}
