using SqlAdapter;

/// <summary>
/// How the work of a module is drawn.
/// </summary>
internal static class ClientEquipmentHelper
{
    internal enum ModuleEffectDrawType
    {
        Empty,
        IsLaserTypeOfModuleActive,
        IsScanerTypeOfModuleActive
    }

    public static ModuleEffectDrawType GetTypeOfModuleActive(ItemGroupEnum group)
    {
        switch (group)
        {
            case ItemGroupEnum.LaserWeapon:
            case ItemGroupEnum.MinerLaser:
            case ItemGroupEnum.SupportShieldRecharger:
            case ItemGroupEnum.TractorBeam:
            case ItemGroupEnum.ShieldDisruptor:
                return ModuleEffectDrawType.IsLaserTypeOfModuleActive;
            case ItemGroupEnum.AsteroidScanner:
            case ItemGroupEnum.WreckAnalyzer:
            case ItemGroupEnum.DataReader:
                return ModuleEffectDrawType.IsScanerTypeOfModuleActive;
            default:
                return ModuleEffectDrawType.Empty;
        }
    }
}
