/*
 * Item groups numbered implicitly, from Error as 0 to LightLaserDrone as 36, so declaration order
 * fixes each group's integer.
 */
namespace SqlAdapter
{
    public enum ItemGroupEnum
    {
        /// <summary>
        /// Error is zero, so an unset or default-initialized group field reads as Error rather than
        /// as a real group.
        /// </summary>
        Error,
        Ships,
        Skills,
        Schemes,
        BaseResource,
        Material,
        Fuel,
        Drive,
        LifeSupportSystem,
        Armor,
        Sensor,
        CPU,
        CargoSlot,
        EnergyGenerator,
        FuelTank,
        ShieldGenerator,
        ShieldRecharger,
        LaserWeapon,
        MinerLaser,
        SupportShieldRecharger,
        TractorBeam,
        Capacitor,
        RigSlot,
        WreckAnalyzer,
        AsteroidScanner,
        ShieldDisruptor,
        Food,
        Medications,
        RepairComponents,
        Cabin,
        DataReader,
        DeviceLauncher,
        RocketLauncher,
        HeatTrap,
        HeatSeekingMissile,
        DronesController,
        LightLaserDrone
    }
}
