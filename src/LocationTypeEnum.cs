/// <summary>
/// Kind of the scene a location shows.
/// </summary>
public enum LocationTypeEnum
{
    Space
}
