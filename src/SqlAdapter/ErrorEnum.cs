/*
 * Six levels numbered implicitly, from Debug as 0 to Critical as 5, so declaration order decides
 * comparisons.
 */
namespace SqlAdapter
{
    public enum ErrorEnum
    {
        Debug,
        Inform,
        Warning,
        Minor,
        Major,
        Critical
    }
}
