using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A ship in space.
/// </summary>
internal class ShipLogic : BasicSpaceObject
{
    internal ShipBasic ThisShip;

    /// <summary>
    /// Finds the ship or asteroid that module i targets, hands it back through ship or asteroid
    /// and returns the target's position.
    /// </summary>
    internal static Vector2 SetTargetObjectForModule(ref ShipLogic ship, ref AsteroidLogic asteroid, List<SqlAdapter.ShipEquipment> modules, int i)
    {
        ship = null;
        asteroid = null;
        var target = modules[i].Target;
        if (target == null)
        {
            return Vector2.zero;
        }
        if (target.TargetType == SqlAdapter.SpaceObjectType.Asteroid)
        {
            asteroid = MainObjectScript.InstanceObjectList.Where(o => o).Select(o => o.GetComponent<AsteroidLogic>())
                .FirstOrDefault(a => a && a.ThisObject != null && a.ThisObject.Id == target.ObjectId);
            return asteroid ? (Vector2)asteroid.transform.position : Vector2.zero;
        }
        ship = MainObjectScript.ShipObjectList.FirstOrDefault(s => s && s.ThisShip.CharacterName == target.CharacterName && s.ThisShip.ShipName == target.ShipName);
        return ship ? (Vector2)ship.transform.position : Vector2.zero;
    }

    /// <summary>
    /// Shows the scan effect on the ship.
    /// </summary>
    internal void StartScanEffect()
    {
        ScanEffectEndTime = Time.time + ScanEffectSeconds;
    }

    internal const float ScanEffectSeconds = 1f;
    internal float ScanEffectEndTime;
}
