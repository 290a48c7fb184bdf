/*
 * Seven instance kinds: Empty as 0, then paired Star, Planet and AsteroidBelt variants.
 */
namespace SqlAdapter
{
    public enum MapInstanceType
    {
        Empty,
        Star1,
        Star2,
        Planet1,
        Planet2,
        AsteroidBelt1,
        AsteroidBelt2,
    }
}
