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

    private void OnEnable()
    {
        if (_lightingBlocks == null || _lightingBlocks.Count == 0)
        {
            Debug.Log("_lightingBlocks is not set.");
            enabled = false;
        }
    }

    /// <summary>
    /// Advances the light sequence one step: the lit block goes dark and the next one lights,
    /// the first again after the last.
    /// </summary>
    internal void SetNextBeaconForActive()
    {
        if (!enabled)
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
