using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The game's scene, built in code as Unity would load it: the camera, the start with its
    /// settings, the views of the view registry (hidden until opened), the hit pool and the dock
    /// platforms. References that need a particular object are set here; the rest are filled by
    /// the scene loader.
    /// </summary>
    internal static class GameScene
    {
        /// <summary>
        /// Builds and activates the scene; returns the screen (the UI root) whose views are drawn.
        /// </summary>
        internal static GameObject Build(string loginServerAddress, string appServerAddress, string loginName, int characterNumber)
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            // The start comes first in the scene, so its Start runs before the views' ones.
            var start = SceneLoader.Create<MainObjectScript>("MainObject", null, false);
            var screen = new GameObject("Screen");
            screen.SetActive(false);
            var views = new List<Component>();

            T View<T>(string name, bool shown = false) where T : Component
            {
                var view = SceneLoader.Create<T>(name, screen.transform, shown);
                views.Add(view);
                var registryEntry = typeof(ViewGlobalController).GetField(name);
                if (registryEntry != null)
                {
                    registryEntry.SetValue(null, view);
                }
                return view;
            }

            View<LoadingUI>("LoadingView");
            View<ScannerUIViewLogic>("ScannerView");
            View<SelectItemListUI>("SelectItemView");
            View<FastPanelUIViewLogic>("FastPanelView", true);
            View<SelectCharacterUIViewLogic>("SelectCharacterView");
            View<DroneControllerUIViewLogic>("DroneControllerView");
            View<ItemListViewUIViewLogic>("CargoAndWreckView");
            View<UndockCheckUIViewLogic>("UndockCheckView");
            View<AlertUI>("AlertView");
            foreach (var name in new[] { "MenuPanelView", "StationOnlyDockView", "EquipmentView", "ShipAndCargoTabControllerView", "CargoView",
                "TerminalTabControllerView", "StorageView", "HangarView", "MarketTabControllerView", "MarketGoodsView", "MarketOrdersView",
                "MarketMyGoodsView", "MarketMyOrdersView" })
            {
                View<BaseUIViewLogic>(name);
            }

            // The chat window stays on screen; its rows are a portrait and a line.
            var chat = View<ChatUIViewLogic>("ChatView", true);
            var chatRow = SceneLoader.Create<Image>("ChatRowPrefab", SceneLoader.Prefabs.transform);
            SceneLoader.Create<Text>("Line", chatRow.transform);
            SceneLoader.Set(chat, "_listItemPrefab", chatRow.gameObject);

            // The in-space view holds the function panel of the selected object.
            var inSpace = View<InSpaceUIViewLogic>("InSpaceView");
            var functionPanel = SceneLoader.Create<FunctionOfShipPanelUI>("FunctionPanelView", inSpace.transform);
            views.Add(functionPanel);
            ViewGlobalController.FunctionPanelView = functionPanel;
            SceneLoader.Set(inSpace, "_functionPanelUI", functionPanel);

            // The info panel's tabs: description, parameters and needed skills.
            var infoPanel = View<InfoPanelUI>("InfoPanelView");
            var tabs = SceneLoader.Create<TabControllerUI>("Tabs", infoPanel.transform);
            SceneLoader.Set(infoPanel, "_tabControllerUI", tabs);
            var description = SceneLoader.Create<DescriptionTabUI>("InfoDescriptionTabView", tabs.transform);
            var parameters = SceneLoader.Create<ParametersTabUI>("InfoParametersTabView", tabs.transform);
            var needSkills = SceneLoader.Create<NeedSkillsTabUI>("InfoNeedSkillsTabView", tabs.transform);
            var skillRow = SceneLoader.Create<ParametersItemUI>("SkillRowPrefab", SceneLoader.Prefabs.transform);
            SceneLoader.Set(needSkills, "_listItemPrefab", skillRow.gameObject);
            SceneLoader.Set(parameters, "_listItemPrefab", skillRow.gameObject);
            ViewGlobalController.InfoDescriptionTabView = description;
            ViewGlobalController.InfoParametersTabView = parameters;
            ViewGlobalController.InfoNeedSkillsTabView = needSkills;
            SceneLoader.Set(tabs, "_tabs", new List<TabUI> { description, parameters, needSkills });
            var titles = new List<TabTitleButton>();
            foreach (var tab in new[] { "DescriptionTitle", "ParametersTitle", "NeedSkillsTitle" })
            {
                titles.Add(SceneLoader.Create<TabTitleButton>(tab, tabs.transform));
            }
            SceneLoader.Set(tabs, "_tabTitleButtons", titles);
            views.AddRange(new Component[] { tabs, description, parameters, needSkills, skillRow });
            views.AddRange(titles);

            // The item picker's slots carry the parts the picker fills.
            var itemSlot = SceneLoader.Create<ItemUI>("ItemSlotPrefab", SceneLoader.Prefabs.transform);
            SceneLoader.Set(ViewGlobalController.SelectItemView, "ItemPrefab", itemSlot.gameObject);
            views.Add(itemSlot);

            // The NPC dialog's phrases are buttons with their text.
            var dialog = View<DialogUIViewLogic>("DialogView");
            var phraseRow = SceneLoader.Create<Button>("PhrasePrefab", SceneLoader.Prefabs.transform);
            SceneLoader.Create<Text>("Phrase", phraseRow.transform);
            SceneLoader.Set(dialog, "_listItemPrefab", phraseRow.gameObject);

            // The start, with its settings and the views the login client opens.
            SceneLoader.Set(start, "_loginServerAddress", loginServerAddress);
            SceneLoader.Set(start, "_appServerAddress", appServerAddress);
            SceneLoader.Set(start, "_loginName", loginName);
            SceneLoader.Set(start, "_characterNumber", characterNumber);
            SceneLoader.Set(start, "_createCharacterView", View<CreateCharacterUIViewLogic>("CreateCharacterView"));
            SceneLoader.Set(start, "_votingView", View<VotingUI>("VotingView"));

            var hitsPool = SceneLoader.Create<HitsPool>("HitsPool", null, false);

            foreach (var component in views)
            {
                SceneLoader.Fill(component);
            }
            SceneLoader.Fill(start);
            SceneLoader.Fill(hitsPool);
            // Parts whose objects carry a particular component: the counters' and the station
            // panel's texts, the drone's frame sprite, name and its turrets' beams.
            foreach (var item in ViewGlobalController.FastPanelView.GetComponentsInChildren<FastUIItem>(true))
            {
                SceneLoader.Create<Text>("Count", SceneLoader.Get(item, "_countBlock").transform);
                SceneLoader.Create<Text>("Count", SceneLoader.Get(item, "_count2Block").transform);
            }
            SceneLoader.Create<Text>("StationName", SceneLoader.Get(inSpace, "_stationPanelUI").transform);
            var drone = SceneLoader.Get(start, "_dronePrefab").GetComponent<DroneLogic>();
            drone.tag = "Drone";
            drone.FrameSprite.AddComponent<SpriteRenderer>();
            drone.ShipText.AddComponent<TextMesh>();
            foreach (var turret in drone.ExternalEquipments)
            {
                SceneLoader.Create<LineRenderer>("Beam", turret.transform);
            }
            start.gameObject.SetActive(true);
            hitsPool.gameObject.SetActive(true);
            screen.SetActive(true);
            return screen;
        }
    }
}
