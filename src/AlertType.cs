/// <summary>
/// AlertOk at 0, so an alert with no type set shows the OK button.
/// </summary>
public enum AlertType
{
    AlertOk,
    AlertYesNo,
    AlertTextYesCancel
}
