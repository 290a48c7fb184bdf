/// <summary>
/// Where a moving object is, where it goes and which way it faces (degrees).
/// </summary>
public class MoveParameter
{
    public PointD CurrentPosition = new PointD();
    public PointD DestPosition = new PointD();
    public double CurrentAngle;
}
