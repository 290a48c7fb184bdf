using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start: makes the data source and the server clients and sets them going, and does each
/// frame what the scripts expect of it.
/// </summary>
internal class MainObjectScript : MonoBehaviour
{
    public static GameObject GlobalInstanceObjects;
    public static List<ShipLogic> ShipObjectList = new List<ShipLogic>();
    public static List<WreckLogic> WreckObjectList = new List<WreckLogic>();
    public static List<GameObject> InstanceObjectList = new List<GameObject>();

    public static DockPlatform YourDockPlatform;
    public static DockPlatform LeftDockPlatform;
    public static DockPlatform RightDockPlatform;

    public static string ExceptionForLogString { get; set; }

    public static bool CreatePlayerShip { get; set; }
    public static bool ReloadLocation { get; set; }
    public static bool IsUndocking { get; set; }
    public static bool IsNeedDockContainersUpdate { get; set; }

    /// <summary>
    /// Quits the game.
    /// </summary>
    public static void Exit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Leaves the game by warping out.
    /// </summary>
    public static void WarpForExit()
    {
        Exit();
    }
}
