using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item slot: icon, background, button, level and count.
/// </summary>
internal class ItemUI : MonoBehaviour
{
    public Image SlotButtonImage;
    public Image BackgroundImage;
    public Button SlotButton;
    public GameObject CountBackground;
    public Text EquipmentLevelText;
    public Text CountText;
}
