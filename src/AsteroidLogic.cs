using UnityEngine;

/// <summary>
/// An asteroid in space.
/// </summary>
internal class AsteroidLogic : BasicSpaceObject
{
    internal float ScanEffectEndTime;

    /// <summary>
    /// Shows the scan effect on the asteroid.
    /// </summary>
    internal void StartScanEffect()
    {
        ScanEffectEndTime = Time.time + ShipLogic.ScanEffectSeconds;
    }
}
