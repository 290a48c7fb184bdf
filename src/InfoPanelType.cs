/// <summary>
/// What the info panel describes.
/// </summary>
public enum InfoPanelType
{
    Item,
    Ship,
    Skill
}
