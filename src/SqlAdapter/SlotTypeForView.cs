/*
 * Seven view slot groups with Drive as 0; the numbering differs from SlotTypeEnum, where Drive is
 * 16.
 */
namespace SqlAdapter
{
    public enum SlotTypeForView
    {
        Drive,
        LifeSupportSystem,
        Sensor,
        CPU,
        External,
        Internal,
        Armor 
    }
}
