/// <summary>
/// Where the player is and what the client shows.
/// </summary>
public enum GameStateEnum
{
    SelectCharacterMenu,
    GameOnStation,
    GameOnSpace,
    GameFromSpaceToStation,
    SelfDestruct,
    SelfDestructFade,
    LifeSavingOnSpace
}
