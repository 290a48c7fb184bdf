using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The title button of a tab: its caption shows whether the tab is the open one.
/// </summary>
internal class TabTitleButton : MonoBehaviour
{
    [SerializeField] private Text _titleText;

    private void OnEnable()
    {
        if (_titleText == null)
        {
            Debug.Log("_titleText is not set.");
            enabled = false;
        }
    }

    internal void SetSelected(bool selected)
    {
        _titleText.color = selected ? ColorHelper.FastIconSelectColor : ColorHelper.FastIconUnselectColor;
    }
}
