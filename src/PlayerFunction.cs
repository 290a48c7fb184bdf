/// <summary>
/// Local effects of the player's modules after ModuleOn or ModuleOff is sent.
/// </summary>
internal static class PlayerFunction
{
    /// <summary>
    /// Marks the active module (index among active modules) as working since now.
    /// </summary>
    public static void StartUseEquipmentWithoutTarget(int slot)
    {
        var module = SpaceFunctionUILogic.EquipmentForActive[slot];
        module.IsActiveNow = true;
        module.LastUpdate = SqlAdapter.DataSource.Source.GetCurrentServerTime();
    }

    /// <summary>
    /// Marks the active module as stopped.
    /// </summary>
    public static void StopModule(int slot)
    {
        SpaceFunctionUILogic.EquipmentForActive[slot].IsActiveNow = false;
    }
}
