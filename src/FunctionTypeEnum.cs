/// <summary>
/// Functions offered for a selected space object; the name is also the icon's sprite name.
/// </summary>
public enum FunctionTypeEnum
{
    Empty,
    Unselect,
    Target,
    Untarget,
    Dock,
    Loot,
    OpenOverview,
    OpenDroneControllerView,
    ConnectWithTerminal_TEst,
    ModuleStartWork,
    ModuleStopWork,
    InviteToWing
}
