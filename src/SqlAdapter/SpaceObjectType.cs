/*
 * Ten space object kinds; Empty is 0 and the default, and Drone is 9.
 */
namespace SqlAdapter
{
    public enum SpaceObjectType
    {
        Empty,
        PlayerShip,
        MobShip,
        Wreck,
        Station,
        Asteroid,
        Rocket,
        Container,
        NavigationBeacon,
        Drone,
    }
}
