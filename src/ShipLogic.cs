using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;

/// <summary>
/// A ship in space: follows its movement, shows the scan effect and offers its functions.
/// </summary>
internal class ShipLogic : BasicSpaceObject
{
    [SerializeField]
    private GameObject _scanEffect;

    internal ShipBasic ThisShip;

    private float _scanEffectEndTime;

    /// <summary>
    /// Seconds a scan effect shows.
    /// </summary>
    internal const float ScanEffectSeconds = 1f;

    private void OnEnable()
    {
        if (!_scanEffect)
        {
            Debug.Log("_scanEffect is not set.");
            enabled = false;
        }
        BaseOnEnable();
    }

    private void Update()
    {
        if (ThisShip == null)
        {
            return;
        }
        // The ship moves one frame toward its destination; its position in the model follows.
        ThisShip.Move.UpDate();
        // The jump's exit is done once the ship is at its destination: the warp is off, and the
        // in-space view shows its panels again.
        if (ThisShip.Move.WarpingState == WarpingState.Jump7_StartExit && ThisShip.Move.IsFinishPoint())
        {
            ThisShip.Move.WarpingState = WarpingState.WarpOff;
            ViewGlobalController.InSpaceView.NeedUpdate = true;
        }
        ThisShip.CurrentX = (float)ThisShip.Move.CurrentParameter.CurrentPosition.x;
        ThisShip.CurrentY = (float)ThisShip.Move.CurrentParameter.CurrentPosition.y;
        transform.position = new Vector3(ThisShip.CurrentX, ThisShip.CurrentY, transform.position.z);
        _scanEffect.SetActive(Time.time < _scanEffectEndTime);
        BaseUpdate();
    }

    /// <summary>
    /// Another ship can be targeted; the player's own ship can only be unselected.
    /// </summary>
    internal override List<FunctionTypeEnum> GetAvailableFunctions()
    {
        var functions = new List<FunctionTypeEnum> { FunctionTypeEnum.Unselect };
        if (ThisShip != null && !ThisShip.IsCurrentPlayer)
        {
            functions.Add(FunctionTypeEnum.Target);
        }
        return functions;
    }

    internal override bool IsTarget(Target target)
    {
        return target != null && ThisShip != null
            && (target.TargetType == SpaceObjectType.PlayerShip || target.TargetType == SpaceObjectType.MobShip)
            && target.CharacterName == ThisShip.CharacterName && target.ShipName == ThisShip.ShipName;
    }

    /// <summary>
    /// Finds the ship or asteroid that module i targets, hands it back through ship or asteroid
    /// and returns the target's position; with no such object both are null and the position is
    /// zero.
    /// </summary>
    internal static Vector2 SetTargetObjectForModule(ref ShipLogic ship, ref AsteroidLogic asteroid, List<ShipEquipment> modules, int i)
    {
        ship = null;
        asteroid = null;
        var target = modules[i].Target;
        if (target == null)
        {
            return Vector2.zero;
        }
        if (target.TargetType == SpaceObjectType.Asteroid)
        {
            asteroid = MainObjectScript.InstanceObjectList.Where(o => o).Select(o => o.GetComponent<AsteroidLogic>())
                .FirstOrDefault(a => a && a.IsTarget(target));
            return asteroid ? (Vector2)asteroid.transform.position : Vector2.zero;
        }
        ship = MainObjectScript.ShipObjectList.FirstOrDefault(s => s && s.IsTarget(target));
        return ship ? (Vector2)ship.transform.position : Vector2.zero;
    }

    /// <summary>
    /// Shows the scan effect on the ship for ScanEffectSeconds.
    /// </summary>
    internal void StartScanEffect()
    {
        _scanEffectEndTime = Time.time + ScanEffectSeconds;
    }
}
