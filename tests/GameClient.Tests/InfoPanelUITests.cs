/*
 * Checks the info panel that the example scene builds, with its title, icon, action buttons and
 * three tabs: description, parameters and needed skills. The constructor builds the scene once per
 * test and takes the panel's private parts by field name. Needed-skill rows are told apart by
 * their icon, CheckOk when the user's skill level is enough and CheckWrong when it is not. The
 * tests also check that a skill name is cut at '#', and that loading another item redraws the open
 * tab after a frame.
 */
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
        private readonly ListUI _parameterRows;

        public InfoPanelUITests()
        {
            EngineLoop.Reset();
            MainDataModel.UserSkills = new List<UserSkill>();
            // The info panel as the example's scene holds it.
            Example.GameScene.Build("127.0.0.1:1", "127.0.0.1:1", "pilot", 0);
            // Build receives both server addresses, but these tests read only the panel and its
            // tab views that the scene has assigned.
            _panel = (InfoPanelUI)ViewGlobalController.InfoPanelView;
            _group = Scene.Get<Text>(_panel, "_titleGroupText");
            _name = Scene.Get<Text>(_panel, "_titleNameText");
            _icon = Scene.Get<Image>(_panel, "_objectImage");
            _action1 = Scene.Get<Button>(_panel, "_actionButton1");
            _action2 = Scene.Get<Button>(_panel, "_actionButton2");
            _tabs = Scene.Get<TabControllerUI>(_panel, "_tabControllerUI");
            _description = Scene.Get<Text>(ViewGlobalController.InfoDescriptionTabView, "_descriptionText");
            _parameterRows = Scene.Get<ListUI>(ViewGlobalController.InfoParametersTabView, "_scrollView");
            _skillRows = Scene.Get<ListUI>(ViewGlobalController.InfoNeedSkillsTabView, "_scrollView");
        }

        /// <summary>
        /// Filters the needed-skill rows by icon sprite name and returns their texts, so met and
        /// unmet skills can be checked apart.
        /// </summary>
        private string[] SkillRows(string icon)
        {
            return _skillRows.GetComponentsInChildren<ParametersItemUI>()
                .Where(r => r.GetComponentInChildren<Image>().sprite.name == icon)
                .Select(r => r.GetComponentInChildren<Text>().text).ToArray();
        }

        private string[] ParameterRows()
        {
            return _parameterRows.GetComponentsInChildren<ParametersItemUI>().Select(r => r.GetComponentInChildren<Text>().text).ToArray();
        }

        [Fact]
        public void ItemShowsTitleIconDescriptionNeededSkillsAndRunsItsAction()
        {
            // With Lasers at 1 and Navigation at 1, LaserWeapon1 needs Lasers 1, which is met, and
            // Navigation 2, which is not.
            MainDataModel.UserSkills.Add(new UserSkill { SkillName = "Lasers", Level = 1 });
            MainDataModel.UserSkills.Add(new UserSkill { SkillName = "Navigation", Level = 1 });
            string acted = null;

            _panel.SetActive(true);
            // Only the first action is given, with its label and a UI sprite named Install, so the
            // second action button stays hidden.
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

            // Tab 1 lists the item's parameters, such as volume, slot level, start energy and
            // reload time, and ends with its equipment side.
            _tabs.TabButtonClick(1);

            Assert.Equal(new[] { "Объём: 5", "Уровень слота: 1", "Энергия на запуск: 20", "Перезарядка: 5 с", "Внешнее оборудование" }, ParameterRows());

            _tabs.TabButtonClick(2);

            Assert.Equal(new[] { "Навык: Lasers (уровень 1)" }, SkillRows("CheckOk"));
            Assert.Equal(new[] { "Навык: Navigation (уровень 2)" }, SkillRows("CheckWrong"));

            // The first action calls the callback with the item name and then hides the panel.
            _panel.ActionForButton1Click();

            Assert.Equal("LaserWeapon1", acted);
            Assert.False(_panel.gameObject.activeSelf);
        }

        [Fact]
        public void SkillNameIsCutAtHashAndItsTabsFindTheSkillThenAnotherItemRedraws()
        {
            // The panel is initialised before it is shown. The name is cut at the first '#', so
            // only "Drones" reaches the title and the description.
            _panel.InitInfoPanel(InfoPanelType.Skill, "Drones#skills#");
            _panel.SetActive(true);

            Assert.Equal("Drones. Уровень 1", _name.text);
            Assert.StartsWith("Навык: Drones, уровень 1", _description.text);

            _tabs.TabButtonClick(2);

            // This test adds no user skills, so the Navigation 2 requirement shows as unmet.
            Assert.Equal(new[] { "Навык: Navigation (уровень 2)" }, SkillRows("CheckWrong"));

            _tabs.TabButtonClick(1);
            // Tab 1 is open when the new item is loaded, and after one frame its rows already
            // describe the shield generator.
            _panel.InitInfoPanel(InfoPanelType.Item, "ShieldGenerator1");
            Scene.Frames(1);

            Assert.Equal(new[] { "Объём: 5", "Уровень слота: 1", "Внутреннее оборудование" }, ParameterRows());

            _tabs.TabButtonClick(0);

            Assert.EndsWith("\nВнутреннее оборудование", _description.text);
        }
    }
}
