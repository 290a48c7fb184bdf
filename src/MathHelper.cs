using System;

/// <summary>
/// Geometry in world units.
/// </summary>
internal static class MathHelper
{
    public static double GetDistanceBetweenTwoPoints(double x1, double y1, double x2, double y2)
    {
        return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
    }

    /// <summary>
    /// Station circle radius in world units.
    /// </summary>
    internal const double StationRadius = 1d;

    /// <summary>
    /// True when the point lies inside the station circle scaled by factor.
    /// </summary>
    public static bool CheckPointOnCircle(double cx, double cy, double px, double py, double factor)
    {
        return GetDistanceBetweenTwoPoints(cx, cy, px, py) <= StationRadius * factor;
    }
}
