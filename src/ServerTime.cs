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
    /// Keeps the offset of the server clock, taking the answer as given halfway through the round trip.
    /// </summary>
    public static void SetResponse(long serverTicks)
    {
        var now = DateTime.Now;
        var localAtAnswer = _requestTime == default(DateTime) ? now : _requestTime + TimeSpan.FromTicks((now - _requestTime).Ticks / 2);
        Offset = new DateTime(serverTicks) - localAtAnswer;
    }
}
