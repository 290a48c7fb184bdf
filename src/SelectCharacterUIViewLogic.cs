/// <summary>
/// The character selection view.
/// </summary>
internal class SelectCharacterUIViewLogic : BaseUIViewLogic
{
    /// <summary>
    /// Index into MainDataModel.CharacterList; -1 means none.
    /// </summary>
    internal static int SelectedCharacterNumber = -1;
}
