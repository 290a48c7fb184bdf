/*
 * Read-write name, count and current hit points shared by every implementing item type.
 */
namespace SqlAdapter
{
    public interface ICommonItem
    {
        string ItemName { get; set; }
        int Count { get; set; }
        int CurrentHP { get; set; }
    }
}
