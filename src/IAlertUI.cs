/// <summary>
/// Marks the windows that show over the other views (alerts, info and select panels).
/// </summary>
internal interface IAlertUI
{
}
