/// <summary>
/// State of the player's ship script while a request is on its way to the server.
/// </summary>
public enum ShipScriptStateEnum
{
    Empty,
    WaitingAnswerFromServer
}
