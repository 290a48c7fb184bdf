/// <summary>
/// The life-saving view after the ship is lost.
/// </summary>
internal class LifeSavingUIViewLogic : BaseUIViewLogic
{
    /// <summary>
    /// Tick timestamp of the rescue, or negative.
    /// </summary>
    internal static long TimeOfLifeSaving;
    /// <summary>
    /// Seconds until the rescue.
    /// </summary>
    internal static int LifeSavingTimerPlus;
}
