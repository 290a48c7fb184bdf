using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of dock lights that light in turn.
/// </summary>
internal class BeaconGroupLogic : MonoBehaviour
{
    [SerializeField]
    private List<LightingBlockLogic> _lightingBlocks;

    private int _currentIndex = -1;

    /// <summary>
    /// Advances the light sequence one step: the lit block goes dark and the next one lights.
    /// </summary>
    internal void SetNextBeaconForActive()
    {
        if (_lightingBlocks == null || _lightingBlocks.Count == 0)
        {
            return;
        }
        if (_currentIndex >= 0)
        {
            _lightingBlocks[_currentIndex].StartLightTrigger();
        }
        _currentIndex = (_currentIndex + 1) % _lightingBlocks.Count;
        _lightingBlocks[_currentIndex].StartLightTrigger();
    }
}
