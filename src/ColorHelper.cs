using SqlAdapter;
using UnityEngine;

/// <summary>
/// The UI's colours.
/// </summary>
internal static class ColorHelper
{
    public static Color FastIconSelectColor = new Color32(255, 200, 60, 255);
    public static Color FastIconUnselectColor = Color.white;
    public static Color FastIconSelectColor_icon = new Color32(255, 200, 60, 255);
    public static Color FastIconUnselectColor_icon = new Color32(255, 255, 255, 160);
    public static Color SelectObjectColor = Color.green;
    public static Color TargetColor = Color.red;

    /// <summary>
    /// The beam colour of a laser-type module.
    /// </summary>
    public static Color GetColorForLaserTypeEquipmentLine(ItemGroupEnum group)
    {
        switch (group)
        {
            case ItemGroupEnum.MinerLaser:
                return Color.green;
            case ItemGroupEnum.SupportShieldRecharger:
                return new Color(0f, 0.6f, 1f, 1f);
            case ItemGroupEnum.TractorBeam:
                return Color.white;
            default:
                return Color.red;
        }
    }
}
