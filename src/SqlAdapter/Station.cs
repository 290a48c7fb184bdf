namespace SqlAdapter
{
    /// <summary>
    /// A station: its name and position.
    /// </summary>
    public class Station
    {
        public string StationName;
        public double X;
        public double Y;
    }
}
