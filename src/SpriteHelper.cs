using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts pictures from the sprite catalogues (folders under Resources) into images.
/// </summary>
internal static class SpriteHelper
{
    public static void LoadPicture(SpriteTypeEnum spriteType, string name, Image image)
    {
        image.sprite = Resources.Load<Sprite>(spriteType + "/" + name);
    }

    public static void LoadPicture(SpriteTypeEnum spriteType, int number, Image image)
    {
        LoadPicture(spriteType, number.ToString(), image);
    }

    public static void LoadPicture(SpriteTypeEnum spriteType, ItemGroupEnum group, Image image)
    {
        LoadPicture(spriteType, group.ToString(), image);
    }

    /// <summary>
    /// The sprite name of an item: skills and schemes by their group, others by their name.
    /// </summary>
    public static string ItemSpriteName(string name, string groupName)
    {
        if (groupName == ItemGroupEnum.Skills.ToString() || groupName == ItemGroupEnum.Schemes.ToString())
        {
            return groupName;
        }
        return name;
    }

    public static void SetItemIconForItem(ItemGroupEnum group, string itemName, Image image)
    {
        if (group == ItemGroupEnum.Ships)
        {
            var ship = StaticValues.GetItemFromStaticData(itemName);
            LoadPicture(SpriteTypeEnum.Ship, "Ship" + (ship != null && ship.ItemShipValue != null ? ship.ItemShipValue.ViewType : 0), image);
            return;
        }
        LoadPicture(SpriteTypeEnum.Equipment, ItemSpriteName(itemName, group.ToString()), image);
    }
}
