using SqlAdapter;

/// <summary>
/// Which items are drones and which targets a drone takes.
/// </summary>
internal static class DronesRules
{
    public static bool IsDrone(ItemGroupEnum group)
    {
        return group == ItemGroupEnum.LightLaserDrone;
    }

    public static bool CurrentTargetForDroneIsCorrect(SpaceObjectType targetType, ItemGroupEnum droneGroup)
    {
        switch (droneGroup)
        {
            case ItemGroupEnum.LightLaserDrone:
                return targetType == SpaceObjectType.PlayerShip || targetType == SpaceObjectType.MobShip || targetType == SpaceObjectType.Drone;
            default:
                return false;
        }
    }
}
