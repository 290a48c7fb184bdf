/// <summary>
/// Lists of the scanner view.
/// </summary>
public enum TypeOfScannerList
{
    Asteroids
}
