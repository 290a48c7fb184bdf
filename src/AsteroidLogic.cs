using System.Collections.Generic;
using SqlAdapter;
using UnityEngine;

/// <summary>
/// An asteroid in space: it can be targeted and shows the scan effect.
/// </summary>
internal class AsteroidLogic : BasicSpaceObject
{
    [SerializeField]
    private GameObject _scanEffect;

    private float _scanEffectEndTime;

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
        var asteroid = (Asteroid)ThisObject;
        if (asteroid != null)
        {
            transform.position = new Vector3((float)asteroid.X, (float)asteroid.Y, transform.position.z);
        }
        _scanEffect.SetActive(Time.time < _scanEffectEndTime);
        BaseUpdate();
    }

    internal override List<FunctionTypeEnum> GetAvailableFunctions()
    {
        return new List<FunctionTypeEnum>
        {
            FunctionTypeEnum.Unselect,
            FunctionTypeEnum.Target
        };
    }

    internal override bool IsTarget(Target target)
    {
        return target != null && ThisObject != null && target.TargetType == SpaceObjectType.Asteroid && target.ObjectId == ThisObject.Id;
    }

    /// <summary>
    /// Shows the scan effect on the asteroid for ShipLogic.ScanEffectSeconds.
    /// </summary>
    internal void StartScanEffect()
    {
        _scanEffectEndTime = Time.time + ShipLogic.ScanEffectSeconds;
    }
}
