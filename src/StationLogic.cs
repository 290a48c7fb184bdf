/*
 * Each frame, once ThisStation is set, moves the station to its stored X and Y while keeping its
 * own z. It offers the unselect, target and dock actions, and recognises a Target that names this
 * station.
 */
using System.Collections.Generic;
using SqlAdapter;
using UnityEngine;

/// <summary>
/// The station of the location.
/// </summary>
internal class StationLogic : BasicSpaceObject
{
    internal Station ThisStation;

    private void OnEnable()
    {
        BaseOnEnable();
    }

    private void Update()
    {
        if (ThisStation != null)
        {
            transform.position = new Vector3((float)ThisStation.X, (float)ThisStation.Y, transform.position.z);
        }
        BaseUpdate();
    }

    internal override List<FunctionTypeEnum> GetAvailableFunctions()
    {
        return new List<FunctionTypeEnum>
        {
            FunctionTypeEnum.Unselect,
            FunctionTypeEnum.Target,
            FunctionTypeEnum.Dock
        };
    }

    internal override bool IsTarget(Target target)
    {
        // A match needs both the Station type and an equal station name, so a null target or an
        // unset ThisStation never matches.
        return target != null && ThisStation != null && target.TargetType == SpaceObjectType.Station
            && target.StationName == ThisStation.StationName;
    }
}
