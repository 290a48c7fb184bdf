/*
 * Each test builds one UI component on an inactive object and fills its serialized fields with
 * `Scene.Part`, `Scene.ButtonPart` and `Scene.Set`. It then activates the object so its engine
 * callbacks run, and checks what the component's public methods do to its images, texts, colours
 * and buttons. The constructor only resets the engine loop. Parts are plain child objects, so each
 * check reads the same component the test holds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameClient.Tests
{
    /// <summary>
    /// Shares the static engine loop with the other Engine tests, so these never run at the same
    /// time as them.
    /// </summary>
    [Collection("Engine")]
    public class SmallComponentsTests
    {
        public SmallComponentsTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void ButtonWithTwoStatesShowsItsStateByImagesTextsAndInteractable()
        {
            // Inactive until every field below is set, so the component starts up with its full
            // set of references.
            var two = Scene.Add<ButtonWithTwoStates>("TwoStates", null, false);
            var button = Scene.ButtonPart(two, "_thisButton");
            var on = Scene.Part<Image>(two, "_imageForActiveStatus");
            var off = Scene.Part<Image>(two, "_imageForDisabledStatus");
            var text = Scene.Part<Text>(two, "_textField1");
            // Starting inactive gives a non-interactable button, the disabled image at full alpha
            // and the active one at zero, and black text.
            Scene.Set(two, "_isActive", false);
            two.gameObject.SetActive(true);
            Scene.Frames(1);

            Assert.False(button.interactable);
            Assert.Equal(new[] { 0f, 1f }, new[] { on.color.a, off.color.a });
            Assert.Equal(Color.black, text.color);

            // Switching to active swaps the two alphas, makes the button interactable, and shows
            // the given caption in white.
            two.ChangeActiveState(true, "Продать", string.Empty);

            Assert.True(button.interactable);
            Assert.Equal(new[] { 1f, 0f }, new[] { on.color.a, off.color.a });
            Assert.Equal("Продать", text.text);
            Assert.Equal(Color.white, text.color);
        }

        [Fact]
        public void EquipmentSlotShowsItsItemAndRunsItsButtons()
        {
            var slot = Scene.Add<EquipmentSlotUI>("Slot", null, false);
            var text = Scene.Part<Text>(slot, "_slotText");
            Scene.Part<Text>(slot, "_slotText2");
            var icon = Scene.Part<Image>(slot, "_slotIcon");
            Scene.Part<Image>(slot, "_backgroundImage");
            var item = Scene.ButtonPart(slot, "_thisItemButton");
            var info = Scene.Button("Info", slot.transform);
            // The info button gets an `Image` of its own, alongside the separate icon in
            // `_iconsList`.
            info.gameObject.AddComponent<Image>();
            var infoIcon = Scene.Add<Image>("InfoIcon", slot.transform);
            Scene.Set(slot, "_buttonsList", new List<Button> { info });
            Scene.Set(slot, "_iconsList", new List<Image> { infoIcon });
            slot.gameObject.SetActive(true);
            var clicks = new List<string>();

            // Before any `SetButton` call, the extra button is not interactable.
            Assert.False(info.interactable);

            // The icon path joins the sprite type and the name, giving "Equipment/Armor1"; with
            // these arguments the icon colour is black.
            slot.InitItem(() => clicks.Add("item"), "Броня", "x1", SpriteTypeEnum.Equipment, "Armor1", false);
            // Index 0 selects the first button and icon of the two lists: the button gets the
            // action and becomes interactable, and the icon gets "UI/InfoIcon".
            slot.SetButton(0, () => clicks.Add("info"), SpriteTypeEnum.UI, "InfoIcon", true);
            item.onClick.Invoke();
            info.onClick.Invoke();

            Assert.Equal("Броня", text.text);
            Assert.Equal("Equipment/Armor1", icon.sprite.Path);
            Assert.Equal(Color.black, icon.color);
            Assert.True(info.interactable);
            Assert.Equal("UI/InfoIcon", infoIcon.sprite.Path);
            // Each click ran its own action, in the order the buttons were clicked.
            Assert.Equal(new[] { "item", "info" }, clicks);
        }

        [Fact]
        public void FilterButtonShowsItsFilterStateAndRunsItsAction()
        {
            var filter = Scene.Add<FilterButtonUI>("Filter", null, false);
            var button = Scene.ButtonPart(filter, "_button");
            var icon = Scene.Part<Image>(filter, "_icon");
            var title = Scene.Part<Text>(filter, "_title");
            filter.gameObject.SetActive(true);
            var clicks = 0;

            // Starting with the filter off gives the title the unselected colour; the click runs
            // the action once.
            filter.StartInit(false, "Руда", SpriteTypeEnum.Equipment, "Ore1", () => clicks++);
            button.onClick.Invoke();

            Assert.Equal(1, clicks);
            Assert.Equal("Руда", title.text);
            Assert.Equal(ColorHelper.FastIconUnselectColor, title.color);

            // Turning the filter on makes the icon white and the title the selected colour.
            filter.SetFilterActive(true);

            Assert.Equal(Color.white, icon.color);
            Assert.Equal(ColorHelper.FastIconSelectColor, title.color);
        }

        [Fact]
        public void ContactFindsItsTextsAndShowsOnlineAndSelection()
        {
            var contact = Scene.Add<ContactUI>("Contact", null, false);
            Scene.Part<Image>(contact, "BackgroundImage");
            Scene.ButtonPart(contact, "SlotButton");
            Scene.Part<Image>(contact, "SlotLevelImage");
            // The level text sits under `EquipmentLevelImage`; after activation it reads "1".
            var level = Scene.Add<Text>("Level", Scene.Part<Image>(contact, "EquipmentLevelImage").transform);
            Scene.Part<Image>(contact, "OnlineIndicator");
            contact.gameObject.SetActive(true);

            // `TitleText` is the first `Text` under the slot button, the caption that `ButtonPart`
            // added.
            Assert.Same(contact.SlotButton.GetComponentInChildren<Text>(), contact.TitleText);
            Assert.Equal("1", level.text);

            contact.SetOnlineIndicator(false);
            contact.SetContactBackgroundColor(true);

            Assert.Equal(Color.red, contact.OnlineIndicator.color);
            // A selected contact gets the colour (70, 126, 48) as its background.
            Assert.Equal((Color)new Color32(70, 126, 48, 255), contact.BackgroundImage.color);
        }

        [Fact]
        public void FastUIItemCountersShowPositiveCountsAlsoAfterThePanelWasHidden()
        {
            var item = Scene.Add<FastUIItem>("Fast", null, false);
            Scene.ButtonPart(item, "Button");
            Scene.Part<Image>(item, "Icon");
            // Each counter text sits in a block object, and the block is what the component shows
            // and hides.
            var count = Scene.Add<Text>("Count", Scene.Object("CountBlock", item.transform).transform);
            Scene.Set(item, "_countBlock", count.transform.parent.gameObject);
            var count2 = Scene.Add<Text>("Count2", Scene.Object("Count2Block", item.transform).transform);
            Scene.Set(item, "_count2Block", count2.transform.parent.gameObject);
            item.gameObject.SetActive(true);

            // With no count set, the first block is hidden.
            Assert.False(count.gameObject.activeInHierarchy);

            item.SetNewCount(3);
            // The second argument selects the second counter.
            item.SetNewCount(2, 2);

            Assert.Equal("3", count.text);
            Assert.Equal("2", count2.text);

            // A count of zero hides the block again.
            item.SetNewCount(0);

            Assert.False(count.gameObject.activeInHierarchy);

            // Hiding and showing the whole item in between must not stop a later positive count
            // from showing its block.
            item.gameObject.SetActive(false);
            item.gameObject.SetActive(true);
            item.SetNewCount(4);

            Assert.Equal("4", count.text);
            Assert.True(count.gameObject.activeInHierarchy);
        }
    }
}
