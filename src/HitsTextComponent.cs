using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pooled floating damage number: shows at its point for its lifetime, fading in, then
/// deactivates itself so the pool slot is free again.
/// </summary>
public class HitsTextComponent : MonoBehaviour
{
    [SerializeField]
    private Text _text;

    private Color _color;
    private float _lifeTime;
    private float _startTime;

    public RectTransform getTransform
    {
        get { return (RectTransform)transform; }
    }

    public Text getText
    {
        get { return _text; }
    }

    private void OnEnable()
    {
        if (!_text)
        {
            Debug.Log("_text is not set.");
            enabled = false;
        }
    }

    /// <summary>
    /// Starts the number at the world point with the colour at alpha 0; it fades in over the first
    /// half of lifeTime.
    /// </summary>
    public void SetOptions(Color colorWithAlpha0, float lifeTime, Vector3 worldPosition)
    {
        _color = colorWithAlpha0;
        _lifeTime = lifeTime;
        _startTime = Time.time;
        transform.position = worldPosition;
        _text.color = _color;
    }

    private void Update()
    {
        var passed = Time.time - _startTime;
        if (passed >= _lifeTime)
        {
            gameObject.SetActive(false);
            return;
        }
        var color = _color;
        color.a = Mathf.Clamp01(passed / (_lifeTime * 0.5f));
        _text.color = color;
    }
}
