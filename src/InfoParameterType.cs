/// <summary>
/// Rows of the info panel's parameters.
/// </summary>
public enum InfoParameterType
{
    Empty,
    IsExternalEquipment,
    IsInternalEquipment,
    Skill,
    CPU,
    NeededCPU,
    PowerGrid,
    NeededPowerGrid,
    NeededEnergyForRun,
    Cooldown,
    WorkingTime,
    Signature,
    Volume,
    SlotLevel
}
