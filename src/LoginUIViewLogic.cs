/// <summary>
/// The login view.
/// </summary>
internal class LoginUIViewLogic : BaseUIViewLogic
{
    /// <summary>
    /// Set when a character was created; the create-character view then opens the selection.
    /// </summary>
    internal static bool NewStateIsSelectCharacter;
}
