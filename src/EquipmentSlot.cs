using System;

/// <summary>
/// An equipment slot's timings.
/// </summary>
internal static class EquipmentSlot
{
    /// <summary>
    /// The cooldown of the named module; every module has the module work time.
    /// </summary>
    public static TimeSpan GetCooldownTime(string itemName)
    {
        return TimeSpan.FromSeconds(SqlAdapter.StaticValues.ModuleWorkSeconds);
    }
}
