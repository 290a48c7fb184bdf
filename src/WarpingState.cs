/// <summary>
/// Stages of a warp jump, in order.
/// </summary>
public enum WarpingState
{
    WarpOff,
    Jump1_Start,
    Jump4_NewJump,
    Jump7_StartExit
}
