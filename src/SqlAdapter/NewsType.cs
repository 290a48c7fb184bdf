/*
 * Eight news categories; Default is 0, so it is also the enum default.
 */
namespace SqlAdapter
{
    public enum NewsType
    {
        Default,
        Battle,
        Trade,
        Mining,
        Tech,
        Diplomatic,
        Danger,
        Building
    }
}
