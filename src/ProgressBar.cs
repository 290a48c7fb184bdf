using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar that shows a current value out of its maximum, with an optional text.
/// </summary>
internal class ProgressBar : MonoBehaviour
{
    [SerializeField] private Image _fillImage;
    [SerializeField] private Text _valueText;

    private void OnEnable()
    {
        if (_fillImage == null)
        {
            Debug.Log("_fillImage is not set.");
            enabled = false;
        }
    }

    /// <summary>
    /// Fills the bar with current out of max; the text, when the bar has one, is the given text,
    /// else the percent or "current/max" as asked, else empty.
    /// </summary>
    public void SetNewValue(float max, float current, bool showPercent, bool showValues, string text = "")
    {
        _fillImage.fillAmount = max > 0 ? Mathf.Clamp01(current / max) : 0f;
        if (_valueText == null)
        {
            return;
        }
        if (!string.IsNullOrEmpty(text))
        {
            _valueText.text = text;
        }
        else if (showPercent)
        {
            _valueText.text = Mathf.RoundToInt(_fillImage.fillAmount * 100) + "%";
        }
        else if (showValues)
        {
            _valueText.text = Mathf.RoundToInt(current) + "/" + Mathf.RoundToInt(max);
        }
        else
        {
            _valueText.text = string.Empty;
        }
    }
}
