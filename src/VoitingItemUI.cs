using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the voting list; the row's button image is its background.
/// </summary>
internal class VoitingItemUI : MonoBehaviour
{
    public Text CountText;
    public Text CurrentText;
    public Image LogoImage;
    public Button ItemButton;

    /// <summary>
    /// Marks the row the current user voted for.
    /// </summary>
    public void SetRatingBackgroundColor(bool isMine)
    {
        ItemButton.image.color = isMine ? ColorHelper.FastIconSelectColor_icon : ColorHelper.FastIconUnselectColor_icon;
    }

    /// <summary>
    /// Marks a row with votes from others.
    /// </summary>
    public void SetRatingBackgroundColorNew(bool hasVotes)
    {
        ItemButton.image.color = hasVotes ? ColorHelper.SelectObjectColor : ColorHelper.FastIconUnselectColor_icon;
    }
}
