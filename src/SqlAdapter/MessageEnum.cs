/*
 * Message codes numbered implicitly, from WrongEmpty as 0 to NewDockPlace as 18; no member stands
 * for none, so a default value reads as WrongEmpty.
 */
namespace SqlAdapter
{
    public enum MessageEnum
    {
        WrongEmpty,
        LoginError,
        LoginExist,
        BadChars,
        BadPass2,
        BadPass,
        ForgotPassword,
        CharExist,
        PenaltyOrBonus,
        ContactEnter,
        ContactExit,
        LocalChat,
        TimeOut,
        Disconnected,
        DockBadStanding,
        ShipOnRepair,
        MarketNotificationBuy,
        MarketNotificationSell,
        NewDockPlace,
    }
}
