/*
 * Hangar states numbered implicitly from Empty as 0 to NewDialogChecking as 28; inserting a member
 * shifts every later number wherever these are stored as integers.
 */
namespace SqlAdapter
{
    public enum HangarState
    {
        Empty,
        PlatformPositionToN,
        PlatformPositionToN_forUndock,
        PlatformPositionToS,
        WarpTextVisible,
        WarpTextHide,
        HatchOpen, 
        HatchClose,
        InstHatchOpen,
        InstHatchClose,
        InstShipUpdate,
        InstPlatformPositionN,
        InstPlatformPositionS,
        InstRotatePlatformToS,
        InstRotatePlatformToN,
        RotatePlatformToN,
        CargoPlus,
        CargoMinus,
        /// <summary>
        /// EquipmentPlus and its numbered variants take 18 to 21, and the Minus group takes 22 to
        /// 25.
        /// </summary>
        EquipmentPlus,
        EquipmentPlus1,
        EquipmentPlus2,
        EquipmentPlus3,
        EquipmentMinus,
        EquipmentMinus1,
        EquipmentMinus2,
        EquipmentMinus3,
        ToStorage,
        FromStorage,
        NewDialogChecking,
    }
}
