/*
 * Four targeting states; Analysis, not None, is 0 and therefore the default.
 */
namespace SqlAdapter
{
    public enum TargetState
    {
        Analysis,
        Targeting,
        Ready,
        None
    }
}
