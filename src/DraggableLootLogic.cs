using System.Collections.Generic;
using SqlAdapter;
using UnityEngine;

/// <summary>
/// A wreck or container in space: it can be targeted and looted, and shows its loot radius when
/// asked.
/// </summary>
internal abstract class DraggableLootLogic : BasicSpaceObject
{
    [SerializeField]
    private GameObject _lootRadius;

    /// <summary>
    /// Seconds the loot radius shows.
    /// </summary>
    internal const float LootRadiusSeconds = 3f;

    private float _lootRadiusEndTime;

    private void OnEnable()
    {
        if (!_lootRadius)
        {
            Debug.Log("_lootRadius is not set.");
            enabled = false;
        }
        BaseOnEnable();
    }

    /// <summary>
    /// The object stands at its data's point. Once the player asks to loot it while it is
    /// selected and out of range, its loot radius shows for LootRadiusSeconds.
    /// </summary>
    private void Update()
    {
        var loot = (DraggableLoot)ThisObject;
        if (loot != null)
        {
            transform.position = new Vector3((float)loot.X, (float)loot.Y, transform.position.z);
        }
        if (MainPlayerController.ViewLootRadius && MainPlayerController.CurrentSelectedSpaceObject == this)
        {
            MainPlayerController.ViewLootRadius = false;
            _lootRadiusEndTime = Time.time + LootRadiusSeconds;
        }
        _lootRadius.SetActive(Time.time < _lootRadiusEndTime);
        BaseUpdate();
    }

    internal override List<FunctionTypeEnum> GetAvailableFunctions()
    {
        return new List<FunctionTypeEnum>
        {
            FunctionTypeEnum.Unselect,
            FunctionTypeEnum.Target,
            FunctionTypeEnum.Loot
        };
    }

    /// <summary>
    /// The type of a target that is this object.
    /// </summary>
    protected abstract SpaceObjectType TargetType { get; }

    internal override bool IsTarget(Target target)
    {
        return target != null && ThisObject != null && target.TargetType == TargetType && target.ObjectId == ThisObject.Id;
    }
}
