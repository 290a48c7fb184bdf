using System.Collections.Generic;
using SqlAdapter;
using UnityEngine;

/// <summary>
/// A container in space: it can be targeted and looted, and shows its loot radius when asked.
/// </summary>
internal class ContainerLogic : BasicSpaceObject
{
    [SerializeField]
    private GameObject _lootRadius;

    private void OnEnable()
    {
        if (!_lootRadius)
        {
            Debug.Log("_lootRadius is not set.");
            enabled = false;
        }
        BaseOnEnable();
    }

    private void Update()
    {
        UpdateLootObject(_lootRadius);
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

    internal override bool IsTarget(Target target)
    {
        return target != null && ThisObject != null && target.TargetType == SpaceObjectType.Container && target.ObjectId == ThisObject.Id;
    }
}
