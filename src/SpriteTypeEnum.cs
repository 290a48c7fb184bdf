/// <summary>
/// Catalogue of sprites: the folder under Resources a picture is loaded from.
/// </summary>
public enum SpriteTypeEnum
{
    OtherIcon,
    Equipment,
    Portrait,
    FastIcon,
    UI,
    SpaceFunctionsIcon,
    Ship,
    Asteroid,
    Drone
}
