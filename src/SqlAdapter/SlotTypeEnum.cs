/*
 * Slot kinds with Empty as 0 and the default; SlotS1 to SlotS9 take 1 to 9.
 */
namespace SqlAdapter
{
    public enum SlotTypeEnum
    {
        Empty,
        SlotS1,
        SlotS2,
        SlotS3,
        SlotS4,
        SlotS5,
        SlotS6,
        SlotS7,
        SlotS8,
        SlotS9,
        /// <summary>
        /// Weapon1 to Weapon5 take 10 to 14, then the single slots run from RigSlot as 15 to CPU as
        /// 20.
        /// </summary>
        Weapon1,
        Weapon2,
        Weapon3,
        Weapon4,
        Weapon5,
        RigSlot,
        Drive,
        Sensor,
        LifeSupportSystem,
        Armor,
        CPU,
    }
}
