/*
 * Six background kinds numbered 0 to 5, with Empty as the default.
 */
namespace SqlAdapter
{
    public enum InstanceBackgroundType
    {
        Empty,
        Star,
        PlanetOrMoon,
        PlanetOrMoonAndAsteroidBelt,
        AsteroidBelt,
        Anomaly,
    }
}
