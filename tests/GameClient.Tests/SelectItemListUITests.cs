/*
 * Tests the item picker that the example's scene builds. Each test adds names to a shared item
 * list and opens the panel with `_sent.Add` as the send callback. It then reads the `ItemUI` slots
 * laid out under the panel's `ItemsForm` rect. The constructor resets the engine loop, the static
 * skill list and the alert queue before building the scene, so every test starts from the same
 * static state. The checks cover the grid layout, captions and icons taken from tagged names,
 * selection colours, and the two outcomes of `Send`: an alert, or the chosen entry handed to the
 * callback with the panel closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameClient.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, which these need because the
    /// engine loop, the model and the views are static.
    /// </summary>
    [Collection("Engine")]
    public class SelectItemListUITests
    {
        private readonly SelectItemListUI _panel;
        private readonly RectTransform _form;
        /// <summary>
        /// `Open` only ever appends to this list, so a second `Open` in one test shows the earlier
        /// names as well as the new ones.
        /// </summary>
        private readonly List<CommonItem> _items = new List<CommonItem>();
        /// <summary>
        /// Receives every item the panel sends through its callback; an empty list means `Send`
        /// passed nothing on.
        /// </summary>
        private readonly List<CommonItem> _sent = new List<CommonItem>();

        public SelectItemListUITests()
        {
            EngineLoop.Reset();
            // No skills at the start, so `Send` of a skill-checked item fails until a test adds
            // some.
            MainDataModel.UserSkills = new List<UserSkill>();
            // A fresh queue, so `Single` and `Empty` on it see only this test's alerts.
            MainController.AlertList = new System.Collections.Concurrent.BlockingCollection<AlertData>();
            // The picker as the example's scene holds it.
            Example.GameScene.Build("127.0.0.1:1", "127.0.0.1:1", "pilot", 0);
            // The scene build stores the picker in this global view field; the cast fails if it
            // holds another view type.
            _panel = (SelectItemListUI)ViewGlobalController.SelectItemView;
            // `ItemsForm` is a non-public field, read by reflection through `Scene.Get`.
            _form = Scene.Get<GameObject>(_panel, "ItemsForm").GetComponent<RectTransform>();
            // A fixed 500 by 436 area, so the slot layout is worked out against the same size in
            // every test.
            _form.sizeDelta = new Vector2(500, 436);
        }

        private ItemUI[] Open(bool needSkillIgnore, params string[] names)
        {
            foreach (var name in names)
            {
                // The count is the entry's index in the whole list plus two. The first entry gets
                // 2, as the first test checks. In the second test, `Drones#skills#` follows `Ore1`
                // from the earlier `Open`, so it gets 3.
                _items.Add(new CommonItem { ItemName = name, Count = _items.Count + 2 });
            }
            _panel.SetActive(true);
            _panel.InitPanel(_sent.Add, _items, "Выбор", "Установить", SpriteTypeEnum.Equipment, "Предметов", needSkillIgnore);
            // Returns the slots in hierarchy order, which is the order of the list.
            return _form.GetComponentsInChildren<ItemUI>();
        }

        [Fact]
        public void ItemsFillRowsOfFourAndSendNeedsTheSkills()
        {
            // Console output is captured during `Open` only, to find the message for the unknown
            // name "Missing", and the real writer is put back at once.
            var log = new StringWriter();
            var console = Console.Out;
            Console.SetOut(log);
            var slots = Open(false, "LaserWeapon1", "Drones#skills#", "LaserWeapon1#scheme#", "Ore1", "Missing");
            Console.SetOut(console);

            Assert.Equal(5, slots.Length);
            Assert.Equal(slots[0].transform.localPosition.y, slots[3].transform.localPosition.y);
            Assert.Equal(slots[0].transform.localPosition.x, slots[4].transform.localPosition.x);
            Assert.True(slots[4].transform.localPosition.y < slots[0].transform.localPosition.y);
            // The tags after '#' are cut from the captions, and the unknown name gets an empty
            // caption and, below, no sprite.
            Assert.Equal(new[] { "LaserWeapon1", "Drones", "LaserWeapon1", "Ore1", "" }, Array.ConvertAll(slots, s => s.SlotButton.GetComponentInChildren<Text>().text));
            Assert.Equal("Equipment/Skills", slots[1].SlotButtonImage.sprite.Path);
            Assert.Equal(new[] { "1", "2" }, new[] { slots[0].EquipmentLevelText.text, slots[0].CountText.text });
            Assert.Null(slots[4].SlotButtonImage.sprite);
            Assert.Contains("Предмет не найден: {Missing}.", log.ToString());

            slots[0].SlotButton.onClick.Invoke();

            Assert.Equal(ColorHelper.SelectObjectColor, slots[0].BackgroundImage.color);
            // Only the clicked slot takes the selection colour; the others keep this grey.
            Assert.Equal(new Color(67 / 255F, 67 / 255F, 67 / 255F, 1F), slots[1].BackgroundImage.color);
            Assert.Contains(_panel.GetComponentsInChildren<Text>(), t => t.text == "Лазерное оружие: LaserWeapon1, уровень 1");

            // With an empty skill list, the laser is not passed on and one alert is queued.
            _panel.Send();

            Assert.Empty(_sent);
            Assert.Equal("Не изучен навык", Assert.Single(MainController.AlertList).Title);

            MainDataModel.UserSkills.Add(new UserSkill { SkillName = "Lasers", Level = 1 });
            MainDataModel.UserSkills.Add(new UserSkill { SkillName = "Navigation", Level = 2 });
            // With "Lasers" at level 1 and "Navigation" at level 2 in the list, the same `Send`
            // hands the item over and deactivates the panel.
            _panel.Send();

            Assert.Equal("LaserWeapon1", Assert.Single(_sent).ItemName);
            Assert.False(_panel.gameObject.activeSelf);
        }

        [Fact]
        public void IgnoredSkillsSendACopyOfTheEntryAndAClosedPickerOpensAgainWithShipIcons()
        {
            Open(true, "Ore1");
            _panel.Close();
            // The list now reads `Ore1`, `Drones#skills#`, `Frigate`, `Shuttle`, so slots 2 and 3
            // are the ships, with icons Ship2 and Ship1.
            Open(true, "Drones#skills#", "Frigate", "Shuttle");
            Scene.Frames(1);
            var slots = _form.GetComponentsInChildren<ItemUI>();

            Assert.Equal(new[] { "Equipment/Ship2", "Equipment/Ship1" }, new[] { slots[2].SlotButtonImage.sprite.Path, slots[3].SlotButtonImage.sprite.Path });
            slots[1].SlotButton.onClick.Invoke();
            // With `needSkillIgnore` true, `Send` needs no skills and queues no alert.
            _panel.Send();

            Assert.Equal("Drones#skills#", Assert.Single(_sent).ItemName);
            Assert.Equal(3, _sent[0].Count);
            // The panel sends a new object with the entry's name and count rather than the list's
            // own instance.
            Assert.NotSame(_items[1], _sent[0]);
            Assert.Empty(MainController.AlertList);
        }
    }
}
