using System.Collections.Generic;

/// <summary>
/// The player's controls in space: the selected object, the loot radius and the instance reset.
/// </summary>
internal static class MainPlayerController
{
    /// <summary>
    /// The selected space object; null means nothing is selected.
    /// </summary>
    public static BasicSpaceObject CurrentSelectedSpaceObject { get; set; }

    /// <summary>
    /// Set to show the loot radius when the ship is out of range.
    /// </summary>
    public static bool ViewLootRadius { get; set; }

    /// <summary>
    /// Set when the location changed and its objects are to be built again.
    /// </summary>
    public static bool NeedResetInstans { get; set; }

    /// <summary>
    /// Clears the location's wrecks.
    /// </summary>
    public static void WreckClear()
    {
        MainDataModel.Wrecks = new List<SqlAdapter.Wreck>();
    }
}
