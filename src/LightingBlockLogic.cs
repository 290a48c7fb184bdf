/*
 * A sprite that switches between a configurable active colour and black each time
 * StartLightTrigger is called.
 */
using UnityEngine;

public class LightingBlockLogic : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _imageSprite;
    [SerializeField]
    private bool _isActiveNow;
    [SerializeField]
    private Color _activeColor = Color.white;


    private void OnEnable()
    {
        if (!_imageSprite)
        {
            Debug.Log("_imageSprite is not set");
            enabled = false;
        }
    }

    internal void StartLightTrigger()
    {
        // The stored flag is flipped first, so each call alternates the state.
        _isActiveNow = !_isActiveNow;
        SetActive(_isActiveNow);
    }

    private void SetActive(bool isActive)
    {
        _imageSprite.color = isActive ? _activeColor : Color.black;
    }
}
