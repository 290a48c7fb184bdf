/*
 * The only member, FractionMinimumRating, is 0 and so also the default value.
 */
namespace SqlAdapter
{
    public enum DialogConditionType
    {
        FractionMinimumRating
    }
}
