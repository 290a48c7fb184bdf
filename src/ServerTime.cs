using System;

/// <summary>
/// The server's clock: asks the server for its time and keeps the offset from the local clock.
/// </summary>
internal static class ServerTime
{
    private static DateTime _requestTime;

    /// <summary>
    /// Server time less local time.
    /// </summary>
    internal static TimeSpan Offset;

    public static void SendRequest()
    {
        _requestTime = DateTime.Now;
        MainController.AppServerClient.send(SqlAdapter.CommandEnum.Time, null);
    }

    /// <summary>
    /// Keeps the offset of the server clock, taking the answer as given when the request was sent:
    /// the app client reads answers only after its whole handshake (with its pauses) is sent, so
    /// the time the answer is read says little of when the server gave it.
    /// </summary>
    public static void SetResponse(long serverTicks)
    {
        var localAtAnswer = _requestTime == default(DateTime) ? DateTime.Now : _requestTime;
        Offset = new DateTime(serverTicks) - localAtAnswer;
    }
}
