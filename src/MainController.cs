using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

/// <summary>
/// The game's global state: the state of the game, the server clients, the alert queue and the
/// settings the scripts share.
/// </summary>
internal static class MainController
{
    public static GameStateEnum GameState { get; set; }

    public static netAPP.AppServerClient AppServerClient;

    public static netAPP.LoginServerClient LoginClient;

    /// <summary>
    /// Queue of the alerts that the alert view shows one after another. The server clients add to
    /// it on their reader threads, so it is a thread-safe queue (first in, first out).
    /// </summary>
    public static BlockingCollection<AlertData> AlertList = new BlockingCollection<AlertData>();

    /// <summary>
    /// True while an alert is shown; cleared when it closes.
    /// </summary>
    public static bool AlertViewState { get; set; }

    public static bool IsValidVersion { get; set; }

    /// <summary>
    /// Seconds between refreshes of the distance to the station.
    /// </summary>
    public static float TimeToNextUIUpdateRangeToStation = 0.5f;

    /// <summary>
    /// Degrees per second the target frame turns.
    /// </summary>
    public static float TargetFrameRotationVelocity = 90f;

    /// <summary>
    /// Cooldown fraction at or below which a module's work is drawn.
    /// </summary>
    public static float ModuleWorkDelta = 0.5f;

    /// <summary>
    /// The planned route: the names of its systems, the current one first.
    /// </summary>
    public static List<string> Route = new List<string>();

    /// <summary>
    /// The server clock now, in ticks.
    /// </summary>
    public static long GetCurrentTimeTicks()
    {
        return SqlAdapter.DataSource.Source.GetCurrentServerTime().Ticks;
    }
}
