/*
 * Navigation beacon that once a second tells each of its dock beacon groups to move on to the next
 * beacon. It runs the shared base update only in space or on a station, and offers unselect and
 * terminal connection actions.
 */
using System.Collections.Generic;
using UnityEngine;

internal class NavigationBeaconLogic : BasicSpaceObject
{

    [SerializeField]
    private List<BeaconGroupLogic> _dockBeaconGroups;

    private float _nextTimeForBeaconTriggerActive;
    private const float _deltaForBeaconTriggerActive = 1f;


    /// <summary>
    /// With no groups set it logs and disables itself, but BaseOnEnable still runs.
    /// </summary>
    private void OnEnable()
    {
        if (_dockBeaconGroups == null || _dockBeaconGroups.Count == 0)
        {
            Debug.Log("_dockBeaconGroups is not set.");
            enabled = false;
        }
        BaseOnEnable();
    }

    private void Update()
    {
        // The next trigger time is pushed one second ahead before the groups advance, so each
        // group steps once per second whatever the frame rate.
        if (Time.time >= _nextTimeForBeaconTriggerActive)
        {
            _nextTimeForBeaconTriggerActive = Time.time + _deltaForBeaconTriggerActive;
            foreach (var dockBeaconGroup in _dockBeaconGroups)
            {
                dockBeaconGroup.SetNextBeaconForActive();
            }
        }

        // The beacon cycling above runs in every game state; only the base update is limited to
        // these states.
        if (MainController.GameState == GameStateEnum.GameOnSpace || MainController.GameState == GameStateEnum.GameOnStation)
        {
            BaseUpdate();
        }
    }

    internal override List<FunctionTypeEnum> GetAvailableFunctions()
    {
        return new List<FunctionTypeEnum>
        {
            FunctionTypeEnum.Unselect,
            FunctionTypeEnum.ConnectWithTerminal_TEst
        };
    }
}
