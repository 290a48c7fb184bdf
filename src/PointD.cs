using UnityEngine;

/// <summary>
/// A point in world units.
/// </summary>
public class PointD
{
    public double x;
    public double y;

    public PointD()
    {
    }

    public PointD(double x, double y)
    {
        this.x = x;
        this.y = y;
    }

    public Vector2 Get_UnityEngine_Vector2()
    {
        return new Vector2((float)x, (float)y);
    }
}
