using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameClient.Tests
{
    [Collection("Engine")]
    public class InfoPanelUITests
    {
        private readonly InfoPanelUI _panel;
        private readonly TabControllerUI _tabs;
        private readonly Text _group;
        private readonly Text _name;
        private readonly Image _icon;
        private readonly Button _action1;
        private readonly Button _action2;
        private readonly Text _description;
        private readonly ListUI _skillRows;

        public InfoPanelUITests()
        {
            EngineLoop.Reset();
            MainDataModel.UserSkills = new List<UserSkill>();
            _panel = Scene.Add<InfoPanelUI>("InfoPanel", null, false);
            _group = Scene.Part<Text>(_panel, "_titleGroupText");
            _name = Scene.Part<Text>(_panel, "_titleNameText");
            _icon = Scene.Part<Image>(_panel, "_objectImage");
            _action1 = Scene.ButtonPart(_panel, "_actionButton1");
            _action1.gameObject.AddComponent<Image>();
            _action2 = Scene.ButtonPart(_panel, "_actionButton2");
            _tabs = Scene.Part<TabControllerUI>(_panel, "_tabControllerUI");
            var description = Scene.Add<DescriptionTabUI>("Description", _tabs.transform);
            _description = Scene.Part<Text>(description, "_descriptionText");
            var needSkills = Scene.Add<NeedSkillsTabUI>("NeedSkills", _tabs.transform);
            _skillRows = Scene.Part<ListUI>(needSkills, "_scrollView");
            var row = Scene.Add<ParametersItemUI>("Row", null, false);
            Scene.Part<Text>(row, "_parameterText");
            Scene.Part<Image>(row, "_parameterImage");
            Scene.Set(needSkills, "_listItemPrefab", row.gameObject);
            var titles = new List<TabTitleButton> { Scene.Add<TabTitleButton>("Title1", _tabs.transform), Scene.Add<TabTitleButton>("Title2", _tabs.transform) };
            titles.ForEach(title => Scene.Part<Text>(title, "_titleText"));
            Scene.Set(_tabs, "_tabs", new List<TabUI> { description, needSkills });
            Scene.Set(_tabs, "_tabTitleButtons", titles);

            ViewGlobalController.InfoPanelView = _panel;
            ViewGlobalController.InfoDescriptionTabView = description;
            ViewGlobalController.InfoParametersTabView = Scene.Add<ParametersTabUI>("Parameters", _tabs.transform, false);
            ViewGlobalController.InfoNeedSkillsTabView = needSkills;
        }

        private string[] SkillRows(string icon)
        {
            return _skillRows.GetComponentsInChildren<ParametersItemUI>()
                .Where(r => r.GetComponentInChildren<Image>().sprite.name == icon)
                .Select(r => r.GetComponentInChildren<Text>().text).ToArray();
        }

        [Fact]
        public void ItemShowsTitleIconDescriptionNeededSkillsAndRunsItsAction()
        {
            MainDataModel.UserSkills.Add(new UserSkill { SkillName = "Lasers", Level = 1 });
            MainDataModel.UserSkills.Add(new UserSkill { SkillName = "Navigation", Level = 1 });
            string acted = null;

            _panel.SetActive(true);
            _panel.InitInfoPanel(InfoPanelType.Item, "LaserWeapon1", true, name => acted = name, "Установить", SpriteTypeEnum.UI, "Install");
            Scene.Frames(1);

            Assert.Equal("Лазерное оружие: Информация", _group.text);
            Assert.Equal("LaserWeapon1. Уровень 1", _name.text);
            Assert.Equal("Equipment/LaserWeapon1", _icon.sprite.Path);
            Assert.Equal("Установить", _action1.GetComponentInChildren<Text>().text);
            Assert.Equal("UI/Install", _action1.image.sprite.Path);
            Assert.False(_action2.gameObject.activeSelf);
            Assert.StartsWith("Лазерное оружие: LaserWeapon1, уровень 1", _description.text);
            Assert.EndsWith("\nВнешнее оборудование", _description.text);

            _tabs.TabButtonClick(1);

            Assert.Equal(new[] { "Навык: Lasers (уровень 1)" }, SkillRows("CheckOk"));
            Assert.Equal(new[] { "Навык: Navigation (уровень 2)" }, SkillRows("CheckWrong"));

            _panel.ActionForButton1Click();

            Assert.Equal("LaserWeapon1", acted);
            Assert.False(_panel.gameObject.activeSelf);
        }

        [Fact]
        public void SkillNameIsCutAtHashAndItsTabsFindTheSkillThenAnotherItemRedraws()
        {
            _panel.InitInfoPanel(InfoPanelType.Skill, "Drones#skills#");
            _panel.SetActive(true);

            Assert.Equal("Drones. Уровень 1", _name.text);
            Assert.StartsWith("Навык: Drones, уровень 1", _description.text);

            _tabs.TabButtonClick(1);

            Assert.Equal(new[] { "Навык: Navigation (уровень 2)" }, SkillRows("CheckWrong"));

            _tabs.TabButtonClick(0);
            _panel.InitInfoPanel(InfoPanelType.Item, "ShieldGenerator1");
            Scene.Frames(1);

            Assert.EndsWith("\nВнутреннее оборудование", _description.text);
        }
    }
}
