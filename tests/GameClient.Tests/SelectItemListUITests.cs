using System;
using System.Collections.Generic;
using System.IO;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameClient.Tests
{
    [Collection("Engine")]
    public class SelectItemListUITests
    {
        private readonly SelectItemListUI _panel;
        private readonly RectTransform _form;
        private readonly List<CommonItem> _items = new List<CommonItem>();
        private readonly List<CommonItem> _sent = new List<CommonItem>();

        public SelectItemListUITests()
        {
            EngineLoop.Reset();
            MainDataModel.UserSkills = new List<UserSkill>();
            MainController.AlertList = new System.Collections.Concurrent.BlockingCollection<AlertData>();
            _panel = Scene.Add<SelectItemListUI>("SelectItem", null, false);
            var slot = Scene.Add<ItemUI>("Slot");
            Scene.Part<Image>(slot, "SlotButtonImage");
            Scene.Part<Image>(slot, "BackgroundImage");
            Scene.ButtonPart(slot, "SlotButton");
            slot.CountBackground = Scene.Object("CountBackground", slot.transform);
            slot.CountText = Scene.Add<Text>("Count", slot.CountBackground.transform);
            Scene.Part<Text>(slot, "EquipmentLevelText");
            Scene.Set(_panel, "ItemPrefab", slot.gameObject);
            _form = Scene.Object("Form", _panel.transform).GetComponent<RectTransform>();
            _form.sizeDelta = new Vector2(500, 436);
            Scene.Set(_panel, "ItemsForm", _form.gameObject);
            foreach (var text in new[] { "_infoTextForItemSelectingPanel", "_titleForItemSelectingPanel", "_itemCountText", "_notFoundText" })
            {
                Scene.Part<Text>(_panel, text);
            }
            Scene.ButtonPart(_panel, "_itemSelectedButton");
            Scene.ButtonPart(_panel, "_itemInfoButton");
            ViewGlobalController.SelectItemView = _panel;
        }

        private ItemUI[] Open(bool needSkillIgnore, params string[] names)
        {
            foreach (var name in names)
            {
                _items.Add(new CommonItem { ItemName = name, Count = _items.Count + 2 });
            }
            _panel.SetActive(true);
            _panel.InitPanel(_sent.Add, _items, "Выбор", "Установить", SpriteTypeEnum.Equipment, "Предметов", needSkillIgnore);
            return _form.GetComponentsInChildren<ItemUI>();
        }

        [Fact]
        public void ItemsFillRowsOfFourAndSendNeedsTheSkills()
        {
            var log = new StringWriter();
            var console = Console.Out;
            Console.SetOut(log);
            var slots = Open(false, "LaserWeapon1", "Drones#skills#", "LaserWeapon1#scheme#", "Ore1", "Missing");
            Console.SetOut(console);

            Assert.Equal(5, slots.Length);
            Assert.Equal(slots[0].transform.localPosition.y, slots[3].transform.localPosition.y);
            Assert.Equal(slots[0].transform.localPosition.x, slots[4].transform.localPosition.x);
            Assert.True(slots[4].transform.localPosition.y < slots[0].transform.localPosition.y);
            Assert.Equal(new[] { "LaserWeapon1", "Drones", "LaserWeapon1", "Ore1", "" }, Array.ConvertAll(slots, s => s.SlotButton.GetComponentInChildren<Text>().text));
            Assert.Equal("Equipment/Skills", slots[1].SlotButtonImage.sprite.Path);
            Assert.Equal(new[] { "1", "2" }, new[] { slots[0].EquipmentLevelText.text, slots[0].CountText.text });
            Assert.Null(slots[4].SlotButtonImage.sprite);
            Assert.Contains("Предмет не найден: {Missing}.", log.ToString());

            slots[0].SlotButton.onClick.Invoke();

            Assert.Equal(ColorHelper.SelectObjectColor, slots[0].BackgroundImage.color);
            Assert.Equal(new Color(67 / 255F, 67 / 255F, 67 / 255F, 1F), slots[1].BackgroundImage.color);
            Assert.Contains(_panel.GetComponentsInChildren<Text>(), t => t.text == "Лазерное оружие: LaserWeapon1, уровень 1");

            _panel.Send();

            Assert.Empty(_sent);
            Assert.Equal("Не изучен навык", Assert.Single(MainController.AlertList).Title);

            MainDataModel.UserSkills.Add(new UserSkill { SkillName = "Lasers", Level = 1 });
            MainDataModel.UserSkills.Add(new UserSkill { SkillName = "Navigation", Level = 2 });
            _panel.Send();

            Assert.Equal("LaserWeapon1", Assert.Single(_sent).ItemName);
            Assert.False(_panel.gameObject.activeSelf);
        }

        [Fact]
        public void IgnoredSkillsSendACopyOfTheEntry()
        {
            var slots = Open(true, "Ore1", "Drones#skills#");

            slots[1].SlotButton.onClick.Invoke();
            _panel.Send();

            Assert.Equal("Drones#skills#", Assert.Single(_sent).ItemName);
            Assert.Equal(3, _sent[0].Count);
            Assert.NotSame(_items[1], _sent[0]);
            Assert.Empty(MainController.AlertList);
        }
    }
}
