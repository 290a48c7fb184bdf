/// <summary>
/// Views that the fast panel opens; the name is also the icon's sprite name.
/// </summary>
public enum FastUIType
{
    Empty,
    CharacterTabController,
    Market,
    ShipAndDock,
    Terminal,
    Chat,
    Maps,
    FAQ,
    Equipment,
    Cargo,
    Skills,
    Character,
    Contacts,
    Settings,
    CloseMenu,
    OpenMenu,
    Overview,
    DroneControllerView,
    Wreck,
    Container,
    Logbook,
    Voting,
    Hangar,
    News,
    Production,
    Rating,
    InfoDescription,
    InfoNeedSkills
}
