using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row with an avatar, a logo and a text.
/// </summary>
internal class RatingItemUI : MonoBehaviour
{
    public Image AvatarImage;
    public Image FractionLogoImage;
    public Text RatingText;
}
