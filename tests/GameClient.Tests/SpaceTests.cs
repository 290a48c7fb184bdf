/*
 * Each test fills `MainDataModel` with the location's objects, builds the UI pieces it checks, and
 * calls `Begin`. `Begin` starts `MainObjectScript` with prefabs and connects the app client to the
 * test's `LoopbackServer`. The test then drives frames, clicks sent as `OnMouseDown`, function
 * panel presses and app server frames. It checks the scene objects below `GlobalInstanceObjects`,
 * the static model, and the commands the server received, read in order with `_server.Next`. The
 * constructor resets every static that the start, the panels and the hit pool read. It also
 * installs placeholder views and a player ship with a fixed fit and values, and sets
 * `CreatePlayerShip` so the start builds the player's object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameClient.Tests
{
    /// <summary>
    /// In space: the start makes the location's objects from the model; hits, drones, the drone
    /// controller, the target panel, the function panel, its functions, the HUD and the beacons.
    /// </summary>
    [Collection("Engine")]
    public class SpaceTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test has its own server, which
        /// `Dispose` closes.
        /// </summary>
        private readonly LoopbackServer _server = new LoopbackServer();
        /// <summary>
        /// An enemy at (3, 4) with a shield generator, shield 100 and armor 30; a test puts it in
        /// the model only when it needs it.
        /// </summary>
        private readonly ShipBasic _enemy = Ship("Enemy", 3, 4, "ShieldGenerator1");

        public SpaceTests()
        {
            EngineLoop.Reset();
            // No hit texts and no queued hits, so only a test that builds a `HitsPool` shows hits.
            Hits.SetHitsComponent(new HitsTextComponent[0]);
            Hits.CurrentNewHitsList.Clear();
            MainController.GameState = GameStateEnum.GameOnSpace;
            MainController.AlertList = new System.Collections.Concurrent.BlockingCollection<AlertData>();
            MainDataModel.Ships = new List<ShipBasic>();
            MainDataModel.Drones = new List<Drone>();
            MainDataModel.Wrecks = new List<Wreck>();
            MainDataModel.Containers = new List<Container>();
            MainDataModel.Asteroids = new List<Asteroid>();
            MainDataModel.CurrentCargo = new List<CommonItem>();
            MainDataModel.UserSkills = new List<UserSkill>();
            MainDataModel.CurrentStation = null;
            MainDataModel.CurrentSelectedTarget = null;
            MainDataModel.JumpRotate = false;
            MainPlayerController.CurrentSelectedSpaceObject = null;
            MainPlayerController.ViewLootRadius = false;
            MainPlayerController.NeedResetInstans = false;
            TargetUI.CurrentSelectedTargetNumber = 0;
            TargetUI.NeedUpdateTarget = false;
            InSpaceUIViewLogic.NeedBarsUpdate = true;
            ViewGlobalController.CurrentView = null;
            // These views are active `BaseUIViewLogic` objects, so tests can check both that they
            // become current and their `activeSelf`.
            foreach (var view in new[] { "FunctionPanelView", "DroneControllerView", "FastPanelView", "ScannerView", "CargoAndWreckView" })
            {
                typeof(ViewGlobalController).GetField(view).SetValue(null, Scene.Add<BaseUIViewLogic>(view));
            }
            // A real `LoadingUI`, because the docking test reads its `LoadingState`.
            ViewGlobalController.LoadingView = Scene.Add<LoadingUI>("LoadingView", null, false);
            MainDataModel.CurrentCharacter = new Character { Name = "Pilot" };
            // The player's character sits at the origin. The HUD test's fills of 0.4, 0.25,
            // 100/150 and 0.25 for armor 80, shield 50, energy 100 and fuel 250 mean maxima of
            // 200, 200, 150 and 1000 for this fit. The function buttons list the controller,
            // recharger and laser modules in fit order.
            MainDataModel.PlayerShip = new ShipBasic(new Ship
            {
                ShipName = "Shuttle",
                ShipType = "Shuttle",
                ShipId = 7,
                UserShipEquipment = Fit("DronesController1", "ShieldGenerator1", "Capacitor1", "FuelTank1", "Armor1", "ShieldRecharger1", "LaserWeapon1"),
                ShipCurrentValues = new ShipCurrentValues { CurrentArmor = 80, CurrentShield = 50, CurrentEnergy = 100, CurrentFuel = 250 }
            }, MainDataModel.CurrentCharacter);
            // Makes the start create the player ship's object along with the others.
            MainObjectScript.CreatePlayerShip = true;
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        private static List<ShipEquipment> Fit(params string[] names)
        {
            // Items come from the static data by name; unknown names are not guarded here.
            return names.Select(n => new ShipEquipment { Item = StaticValues.GetItemFromStaticData(n) }).ToList();
        }

        private static ShipBasic Ship(string name, double x, double y, params string[] fit)
        {
            // Ship names are the character name plus "Ship", so the enemy's ship is "EnemyShip",
            // the name targets and payloads use below.
            var ship = new Ship { ShipName = name + "Ship", ViewType = 2, UserShipEquipment = Fit(fit), ShipCurrentValues = new ShipCurrentValues { CurrentShield = 100, CurrentArmor = 30 } };
            return new ShipBasic(ship, new Character { Name = name, X = x, Y = y });
        }

        private static T Prefab<T>(params string[] parts) where T : BasicSpaceObject
        {
            // An inactive root object, so the prefab's own callbacks never run. The start's
            // objects made from it are found below `GlobalInstanceObjects`.
            var prefab = Scene.Object(typeof(T).Name, null, false).AddComponent<T>();
            Scene.Part<SpriteRenderer>(prefab, "_selectFrame");
            foreach (var part in parts)
            {
                // Each named part becomes a child `GameObject` set into the prefab's field of that
                // name, such as `_lootRadius` or `_scanEffect`.
                Scene.Set(prefab, part, Scene.Object(part, prefab.transform));
            }
            return prefab;
        }

        private static DroneLogic DronePrefab()
        {
            var drone = Scene.Object("Drone", null, false).AddComponent<DroneLogic>();
            drone.tag = "Drone";
            drone.Collider2D = drone.gameObject.AddComponent<BoxCollider2D>();
            drone.FrameSprite = Scene.Add<SpriteRenderer>("Frame", drone.transform).gameObject;
            drone.ShipRenderer = Scene.Object("Renderer", drone.transform);
            drone.ShipText = Scene.Add<TextMesh>("Name", drone.transform).gameObject;
            drone.ShieldRenderer = Scene.Object("Shield", drone.transform);
            // Two turrets, each with its own beam, so a drone with two active lasers draws two
            // beams.
            drone.ExternalEquipments = new List<GameObject> { Scene.Object("Turret", drone.transform), Scene.Object("Turret", drone.transform) };
            drone.ExternalEquipments.ForEach(turret => Scene.Add<LineRenderer>("Beam", turret.transform));
            drone.DriveJetList = new List<ParticleSystem> { Scene.Add<ParticleSystem>("Jet", drone.transform) };
            drone.ShipThrusters = new List<Thruster> { Scene.Add<Thruster>("Thruster", drone.transform) };
            return drone;
        }

        /// <summary>
        /// The start with the prefabs of the location's objects (its other references bare); one
        /// frame runs its Start, then the app client connects to the loopback server.
        /// </summary>
        private void Begin()
        {
            var start = Scene.Object("Start", null, false).AddComponent<MainObjectScript>();
            // Every private `SerializeField` component reference of the start gets a bare
            // component on an inactive child. The prefab fields are then overwritten.
            foreach (var field in typeof(MainObjectScript).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => f.GetCustomAttribute<SerializeField>() != null && typeof(Component).IsAssignableFrom(f.FieldType)))
            {
                field.SetValue(start, Scene.Object(field.Name, start.transform, false).AddComponent(field.FieldType));
            }
            Scene.Set(start, "_shipPrefab", Prefab<ShipLogic>("_scanEffect"));
            Scene.Set(start, "_wreckPrefab", Prefab<WreckLogic>("_lootRadius"));
            Scene.Set(start, "_containerPrefab", Prefab<ContainerLogic>("_lootRadius"));
            Scene.Set(start, "_asteroidPrefab", Prefab<AsteroidLogic>("_scanEffect"));
            Scene.Set(start, "_stationPrefab", Prefab<StationLogic>());
            Scene.Set(start, "_dronePrefab", DronePrefab());
            // No login: a client of an earlier test still in its handshake then sends none.
            Scene.Set(start, "_loginName", string.Empty);
            // Activation runs the start's `Awake`; its `Start` runs in the frame that follows.
            start.gameObject.SetActive(true);
            Scene.Frames(1);
            // The app client connects only after that frame, so frames sent by the server meet a
            // started scene.
            _server.ConnectAppClient();
        }

        /// <summary>
        /// Sends a frame as the app server, then runs frames until done holds.
        /// </summary>
        private void Send(CommandEnum command, object data, Func<bool> done)
        {
            // The data goes out serialized with Newtonsoft.Json, as the client's handlers read it.
            _server.Send(command, JsonConvert.SerializeObject(data));
            Scene.Until(done);
            Assert.True(done());
        }

        private static T Object<T>(Func<T, bool> match) where T : Component
        {
            // `GetComponentsInChildren` skips inactive objects, and `Single` throws when no match
            // or several matches are found.
            return MainObjectScript.GlobalInstanceObjects.GetComponentsInChildren<T>().Single(match);
        }

        /// <summary>
        /// A click on the object, as the engine sends OnMouseDown to it.
        /// </summary>
        private static void Click(BasicSpaceObject spaceObject)
        {
            // `OnMouseDown` is non-public, so it is called by reflection; the frame after it lets
            // the selection take effect.
            typeof(BasicSpaceObject).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(spaceObject, null);
            Scene.Frames(1);
        }

        private static FunctionOfShipPanelUI FunctionPanel()
        {
            // The button prefab stays inactive; the panel's list fills with its copies.
            var item = Scene.Object("FunctionButton", null, false).AddComponent<SpaceFunctionUILogic>();
            Scene.Part<Button>(item, "_mainButton");
            foreach (var image in new[] { "_functionImage", "_fadeImage", "_frameImage" })
            {
                Scene.Part<Image>(item, image);
            }
            var panel = Scene.Object("FunctionPanel", null, false).AddComponent<FunctionOfShipPanelUI>();
            Scene.Part<ListUI>(panel, "_scrollView");
            Scene.Set(panel, "_listItemPrefab", item);
            // Registered as the global function panel, where `Button` and `Press` look for its
            // buttons.
            ViewGlobalController.FunctionPanelView = panel;
            panel.gameObject.SetActive(true);
            return panel;
        }

        private static SpaceFunctionUILogic Button(int index)
        {
            // Indexes the panel's active buttons in list order, the order `Functions` returns.
            return ViewGlobalController.FunctionPanelView.GetComponentsInChildren<SpaceFunctionUILogic>()[index];
        }

        private static void Press(int index)
        {
            Scene.Get<Button>(Button(index), "_mainButton").onClick.Invoke();
            // Two frames follow each press, so the action and the redraw it asks for have both run
            // before the checks.
            Scene.Frames(2);
        }

        private static string Functions()
        {
            // The names of the functions offered for the current selection, joined with commas.
            return string.Join(",", FunctionOfShipPanelUI.FunctionList);
        }

        private static TargetUI TargetPanel()
        {
            var target = Scene.Object("Target", null, false).AddComponent<TargetUI>();
            // Each progress bar gets its private `_fillImage`, which `Fill` reads.
            Scene.Part<Image>(Scene.Part<ProgressBar>(target, "ShieldProgressBar"), "_fillImage");
            Scene.Part<Image>(Scene.Part<ProgressBar>(target, "ArmorProgressBar"), "_fillImage");
            foreach (var image in new[] { "TargetImage", "FrameImage", "FadeImage", "_backgroundImage" })
            {
                Scene.Part<Image>(target, image);
            }
            foreach (var text in new[] { "NameText", "RangeText", "_targetNumberText" })
            {
                Scene.Part<Text>(target, text);
            }
            Scene.Part<Button>(target, "_button");
            target.gameObject.SetActive(true);
            return target;
        }

        private static float Fill(ProgressBar bar)
        {
            return Scene.Get<Image>(bar, "_fillImage").fillAmount;
        }

        [Fact]
        public void LocationObjectsFollowTheModelAndTheRemoveMark()
        {
            MainDataModel.Ships.Add(_enemy);
            MainDataModel.Wrecks.Add(new Wreck { Id = 5, X = 1, Y = 1 });
            MainDataModel.Containers.Add(new Container { Id = 6, X = 2, Y = 1 });
            MainDataModel.Asteroids.Add(new Asteroid { Id = 8, X = -2, Y = 1 });
            Begin();
            MainDataModel.CurrentStation = new Station { StationName = "Альфа", X = 5, Y = 5 };
            Scene.Frames(2);

            // The start builds an object for each ship in the model and one for the player's ship,
            // made by `CreatePlayerShip`.
            Assert.Equal("Enemy,Pilot", string.Join(",", MainObjectScript.ShipObjectList.Select(s => s.ThisShip.CharacterName).OrderBy(n => n)));
            var enemyObject = Object<ShipLogic>(s => s.ThisShip == _enemy);
            // Scene positions copy the model coordinates, with z at 0 for the enemy ship and the
            // asteroid.
            Assert.Equal(new Vector3(3, 4, 0), enemyObject.transform.position);
            Assert.Equal(new Vector3(-2, 1, 0), Object<AsteroidLogic>(a => true).transform.position);
            Assert.Equal(3, MainObjectScript.InstanceObjectList.Count + MainObjectScript.WreckObjectList.Count - 1);
            // The station came last, yet it is the first space object below the root.
            Assert.IsType<StationLogic>(MainObjectScript.GlobalInstanceObjects.GetComponentInChildren<BasicSpaceObject>());

            // Removal is marked by the "#remove_#" suffix on the name. `WreckClear` handles the
            // wrecks, and one frame later the marked objects leave both the model and the scene.
            _enemy.CharacterName += "#remove_#";
            MainDataModel.Containers[0].CharacterName = "Pilot#remove_#";
            MainPlayerController.WreckClear();
            Scene.Frames(1);
            Assert.Empty(MainDataModel.Ships.Concat<object>(MainDataModel.Containers).Concat(MainObjectScript.WreckObjectList));
            // Unity's bool conversion is false for a destroyed object, so this shows the enemy's
            // object was destroyed.
            Assert.False(enemyObject);
            Assert.Empty(MainObjectScript.GlobalInstanceObjects.GetComponentsInChildren<ContainerLogic>());

            // A new instance builds every object anew.
            var playerObject = MainObjectScript.ShipObjectList.Single();
            // After a reset, the old player object is destroyed and a new one is built for the
            // same `PlayerShip`, and the station is built again.
            MainPlayerController.NeedResetInstans = true;
            Scene.Frames(2);
            Assert.False(playerObject);
            Assert.Same(MainDataModel.PlayerShip, MainObjectScript.ShipObjectList.Single().ThisShip);
            Assert.True(Object<StationLogic>(s => true));
        }

        [Fact]
        public void FloatingHitShowsInAFreePooledTextAndOneBehindTheCameraWaits()
        {
            // Tagged `MainCamera` and placed at z -10, so a point at z -20 lies behind it.
            var camera = Scene.Add<Camera>("Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            var pool = Scene.Object("Hits", null, false).AddComponent<HitsPool>();
            var sample = Scene.Add<HitsTextComponent>("Hit", pool.transform);
            Scene.Part<Text>(sample, "_text");
            Scene.Set(pool, "sample", sample);
            // Two pooled texts, copies of the one sample.
            Scene.Set(pool, "objectCount", 2);
            pool.gameObject.SetActive(true);
            Begin();
            Hits.AddNewHit(new Vector3(1, 2, 0), 25, Color.red, 30, 1f);
            // Three hits are queued in a row: the first in front, the second behind the camera,
            // the third in front again.
            Hits.AddNewHit(new Vector3(1, 2, -20), 7, Color.red, 30, 1f);
            Hits.AddNewHit(new Vector3(1, 2, 0), 9, Color.red, 30, 1f);
            Scene.Frames(2);

            var shown = Hits.Sample.Single(h => h.isActiveAndEnabled);
            Assert.Equal("25", shown.getText.text);
            Assert.Equal(30, shown.getText.fontSize);
            // The text's rect takes the text's preferred size.
            Assert.Equal(new Vector2(shown.getText.preferredWidth, shown.getText.preferredHeight), shown.getTransform.sizeDelta);
            Assert.Equal(new Vector3(1, 2, 0), shown.transform.position);
            // After two frames the shown text has partly faded.
            Assert.InRange(shown.getText.color.a, 0.1f, 0.9f);
            // The point behind the camera leaves the queue unshown; the hit after it shows next.
            Assert.Equal(9, Hits.CurrentNewHitsList.Single().Damage);
            Scene.Frames(1);
            Assert.Empty(Hits.CurrentNewHitsList);
            // Frames default to 0.1 s, so these ten add a full second, after which no pooled text
            // is active.
            Scene.Frames(10);
            Assert.DoesNotContain(Hits.Sample, h => h.isActiveAndEnabled);
        }

        [Fact]
        public void DroneFliesShowsItsStateBeamsAtItsTargetAndDiesAtZeroArmor()
        {
            MainDataModel.Ships.Add(_enemy);
            var laser = Fit("LaserWeapon1")[0];
            // The laser is active, started four seconds ago, and aims at the enemy's ship.
            laser.IsActiveNow = true;
            laser.LastUpdate = DateTime.Now.AddSeconds(-4);
            laser.Target = new Target(SpaceObjectType.MobShip, "Enemy", "EnemyShip", string.Empty, 0);
            // The same laser fills both slots, so both turrets beam at the target. The drone's Id
            // is the default 0 and its `ShipId` 7, the values carried by the Move frame below.
            var drone = new Drone { ShipId = 7, CharacterName = "Pilot", ShipName = "Shuttle", X = 1, CurrentArmor = 50, CurrentShield = 10, UserShipEquipment = { laser, laser } };
            // A second drone whose later end must leave the selected target alone.
            var other = new Drone { Id = 3, CharacterName = "Other", ShipName = "Probe", CurrentArmor = 50 };
            MainDataModel.Drones.AddRange(new[] { drone, other });
            Begin();
            Scene.Frames(2);

            // The drone stands at its data's place until the server sends it a course.
            var droneObject = Object<DroneLogic>(d => d.ThisDrone == drone);
            Assert.Equal(new Vector3(1, 0, 3), droneObject.transform.position);
            // The server's course to x 2 moves the drone right, which turns its renderer to 270
            // degrees, shows its shield and starts its jets and thrusters.
            Send(CommandEnum.Move, new SetNewDest { ObjectType = SpaceObjectType.Drone, Character = "0", ObjectId = 7, X = 2 }, () => droneObject.transform.position.x > 1);
            Assert.Equal(270f, droneObject.ShipRenderer.transform.rotation.eulerAngles.z, 1);
            Assert.True(droneObject.ShieldRenderer.activeSelf);
            Assert.True(droneObject.DriveJetList[0].enableEmission);
            Assert.True(droneObject.ShipThrusters[0].gameObject.activeSelf);
            var beam = droneObject.ModulesLineRendererList[0];
            Assert.Equal(2, beam.positionCount);
            // The beam ends at the enemy's position (3, 4), at the beam's own z.
            Assert.Equal(new Vector3(3, 4, beam.transform.position.z), beam.GetPosition(1));
            Assert.Equal(new[] { 2, 2 }, droneObject.ExternalEquipments.Select(t => t.GetComponentInChildren<LineRenderer>().positionCount));

            Click(droneObject);
            Assert.Equal(ColorHelper.SelectObjectColor, droneObject.FrameSprite.GetComponent<SpriteRenderer>().color);
            // The label joins the ship name and the character name with an underscore.
            Assert.Equal("Shuttle_Pilot", droneObject.ShipText.GetComponent<TextMesh>().text);
            MainPlayerController.CurrentSelectedSpaceObject = null;
            // The selection is dropped and this drone becomes the target, so its frame takes the
            // target colour.
            MainDataModel.CurrentSelectedTarget = new Target(SpaceObjectType.Drone, "Pilot", "Shuttle", string.Empty, 0);
            drone.CurrentShield = 0;
            // With the shield at zero and twenty frames of 0.1 s, the drone stops at x 2: its jets
            // and thrusters go off and its shield is hidden.
            Scene.Frames(20);
            Assert.Equal(ColorHelper.TargetColor, droneObject.FrameSprite.GetComponent<SpriteRenderer>().color);
            Assert.Equal(new Vector3(2, 0, 3), droneObject.transform.position);
            Assert.False(droneObject.DriveJetList[0].enableEmission);
            Assert.False(droneObject.ShipThrusters[0].gameObject.activeSelf);
            Assert.False(droneObject.ShieldRenderer.activeSelf);

            // Another drone's end leaves the target; this drone's end clears it.
            other.CurrentArmor = 0;
            Scene.Frames(1);
            Assert.NotNull(MainDataModel.CurrentSelectedTarget);
            drone.CurrentArmor = 0;
            Scene.Frames(1);
            Assert.Empty(MainDataModel.Drones);
            Assert.False(droneObject);
            Assert.Null(MainDataModel.CurrentSelectedTarget);
            // A drone's end asks the drone controller view to update.
            Assert.True(ViewGlobalController.DroneControllerView.NeedUpdate);
        }

        [Fact]
        public void DroneControllerTargetsRecallsShowsInfoAndLaunchesWhileTheSkillAllows()
        {
            var slot = Scene.Object("DroneSlot", null, false).AddComponent<EquipmentSlotUI>();
            // The second slot text and the background share the parts of the first text and of the
            // icon.
            Scene.Set(slot, "_slotText2", Scene.Part<Text>(slot, "_slotText"));
            Scene.Set(slot, "_backgroundImage", Scene.Part<Image>(slot, "_slotIcon"));
            Scene.Part<Button>(slot, "_thisItemButton");
            // Four row buttons, each with an icon image; tests index them as buttons 0 to 3 of a
            // row.
            var buttons = Enumerable.Range(0, 4).Select(i => Scene.Add<Button>("Button" + i, slot.transform)).ToList();
            Scene.Set(slot, "_buttonsList", buttons);
            Scene.Set(slot, "_iconsList", buttons.Select(b => b.gameObject.AddComponent<Image>()).ToList());
            var view = Scene.Object("DroneController", null, false).AddComponent<DroneControllerUIViewLogic>();
            Scene.Part<ListUI>(view, "_scrollView");
            // Both list prefabs are the same slot object.
            Scene.Set(view, "_listItemPrefab", slot);
            Scene.Set(view, "_listSelectedItemPrefab", slot);
            ViewGlobalController.DroneControllerView = view;
            var info = Scene.Object("Info", null, false).AddComponent<InfoPanelUI>();
            // Both action buttons of the info panel are the same button.
            Scene.Set(info, "_actionButton2", Scene.Part<Button>(info, "_actionButton1"));
            Scene.Part<Text>(info, "_titleGroupText");
            Scene.Part<Image>(info, "_objectImage");
            var infoName = Scene.Part<Text>(info, "_titleNameText");
            ViewGlobalController.InfoPanelView = info;
            ViewGlobalController.InfoDescriptionTabView = Scene.Add<DescriptionTabUI>("Tab", null, false);
            ViewGlobalController.InfoParametersTabView = Scene.Add<ParametersTabUI>("Tab", null, false);
            ViewGlobalController.InfoNeedSkillsTabView = Scene.Add<NeedSkillsTabUI>("Tab", null, false);
            var picker = Scene.Object("SelectItem", null, false).AddComponent<SelectItemListUI>();
            var item = Scene.Add<ItemUI>("Slot");
            // The slot's button image and background are the same image, and its count and level
            // texts are the same text.
            item.SlotButtonImage = item.BackgroundImage = item.gameObject.AddComponent<Image>();
            item.SlotButton = Scene.Button("Button", item.transform);
            item.CountBackground = Scene.Object("CountBackground", item.transform);
            item.CountText = item.EquipmentLevelText = Scene.Add<Text>("Count", item.transform);
            Scene.Set(picker, "ItemPrefab", item.gameObject);
            var form = Scene.Object("ItemsForm", picker.transform);
            Scene.Set(picker, "ItemsForm", form);
            foreach (var text in new[] { "_infoTextForItemSelectingPanel", "_titleForItemSelectingPanel", "_itemCountText", "_notFoundText" })
            {
                Scene.Part<Text>(picker, text);
            }
            Scene.Set(picker, "_itemInfoButton", Scene.ButtonPart(picker, "_itemSelectedButton"));
            ViewGlobalController.SelectItemView = picker;
            var droneItem = StaticValues.GetItemFromStaticData("LightLaserDrone1");
            // Drone ids 0, 1 and 2 fly from ships 7, 9 and 7, so only drones 0 and 2 belong to the
            // player's ship 7 and get rows.
            MainDataModel.Drones.AddRange(new[] { 7, 9, 7 }.Select((ship, i) => new Drone { Id = i, ShipId = ship, CharacterName = "Pilot", DroneItem = droneItem, CurrentArmor = 10 }));
            MainDataModel.CurrentCargo.Add(new CommonItem { ItemName = "Ore1", Count = 30 });
            MainDataModel.CurrentCargo.Add(new CommonItem { ItemName = "LightLaserDrone1", Count = 2 });
            // With "Drones" at level 3, a third drone may launch while two are out.
            MainDataModel.UserSkills.Add(new UserSkill { SkillName = "Drones", Level = 3 });
            view.gameObject.SetActive(true);
            view.NeedUpdate = true;
            Begin();
            Func<int, List<Button>> row = i => Scene.Get<List<Button>>(view.GetComponentsInChildren<EquipmentSlotUI>()[i], "_buttonsList");
            // Presses button b of row i, then runs two frames.
            Action<int, int> press = (i, b) => { row(i)[b].onClick.Invoke(); Scene.Frames(2); };

            Assert.Equal(2, view.GetComponentsInChildren<EquipmentSlotUI>().Length);
            var suitable = "Подходящие типы целей: " + TextHelper.GetTargetsTextForDroneType(ItemGroupEnum.LightLaserDrone) + ".";
            press(0, 1);
            // With no target selected, the drone's target button only queues an alert listing the
            // suitable target types.
            Assert.EndsWith("выбрать какой-то подходящий объект. " + suitable, MainController.AlertList.Last().Text);
            MainDataModel.CurrentSelectedTarget = new Target(SpaceObjectType.Station, string.Empty, string.Empty, "Альфа", 0);
            // A station is not a suitable target for this drone type.
            press(0, 1);
            Assert.EndsWith("не подходит для данного типа дрона. " + suitable, MainController.AlertList.Last().Text);
            MainDataModel.CurrentSelectedTarget = new Target(SpaceObjectType.MobShip, "Enemy", "EnemyShip", string.Empty, 0);
            press(0, 1);
            // A mob ship is accepted: the server receives the target and the drone holds it as
            // Ready. Its cancel button becomes interactable and the target button not.
            Assert.Contains("EnemyShip", _server.Next(CommandEnum.SetTargetForDrone));
            Assert.Equal(TargetState.Ready, MainDataModel.Drones[0].CurrentSelectedTarget.TargetState);
            Assert.True(row(0)[2].interactable);
            Assert.False(row(0)[1].interactable);
            press(0, 2);
            Assert.Contains("\"CurrentSelectedTarget\":null", _server.Next(CommandEnum.SetTargetForDrone));
            Assert.Equal("Цель дрона отменена.", MainController.AlertList.Last().Text);

            // Recall needs room in the cargo: 30 ore fill all of none, then 30 of 50.
            press(1, 0);
            Assert.Equal("Нет места в трюме. Дрон продолжает работу.", MainController.AlertList.Last().Text);
            // A cargo slot adds the room that recall needs.
            MainDataModel.PlayerShip.UserShipEquipment.AddRange(Fit("CargoSlot1"));
            press(1, 0);
            // Row 1 belongs to drone 2, the second drone on ship 7.
            Assert.Contains("\"Id\":2", _server.Next(CommandEnum.DroneToCargo));
            press(1, 3);
            // Button 3 of a row opens the info panel for the drone's item.
            Assert.StartsWith("LightLaserDrone1", infoName.text);

            // Two drones are out: level 3 lets a third go, level 2 does not.
            view.SelectDroneForLaunch();
            form.GetComponentInChildren<ItemUI>().SlotButton.onClick.Invoke();
            // The picker lists the drone from the cargo; sending the selected one launches it and
            // closes the picker.
            picker.Send();
            Assert.Contains("LightLaserDrone1", _server.Next(CommandEnum.StartDroneFromCargo));
            Assert.False(picker.gameObject.activeSelf);
            MainDataModel.UserSkills[0].Level = 2;
            view.SelectDroneForLaunch();
            Scene.Frames(1);
            form.GetComponentInChildren<ItemUI>().SlotButton.onClick.Invoke();
            picker.Send();
            // At level 2 with two drones out, the launch is refused with an alert.
            Assert.StartsWith("Невозможно запустить дрона", MainController.AlertList.Last().Text);

            // The server takes the recalled drone: its row goes.
            Send(CommandEnum.RemoveDrone, MainDataModel.Drones[2], () => view.GetComponentsInChildren<EquipmentSlotUI>().Length == 1);
        }

        [Fact]
        public void TargetPanelShowsTheTargetSelectsItsObjectAndClearsItOnceGone()
        {
            MainDataModel.Ships.Add(_enemy);
            MainDataModel.Asteroids.Add(new Asteroid { Id = 8, X = -2, Y = 1 });
            // The station gives `Click` and `TargetClick` another object to switch the selection
            // to.
            MainDataModel.CurrentStation = new Station { StationName = "Альфа", X = -5, Y = 0 };
            FunctionPanel();
            var target = TargetPanel();
            Begin();
            var enemyObject = Object<ShipLogic>(s => s.ThisShip == _enemy);
            Click(enemyObject);
            // The third button targets the clicked ship and sends `TargetOn`.
            Press(2);

            Assert.Contains("EnemyShip", _server.Next(CommandEnum.TargetOn));
            Assert.Equal("Ship2", target.TargetImage.sprite.name);
            Assert.Equal("EnemyShip", target.NameText.text);
            // The enemy at (3, 4) is 5 units from the player at the origin, shown as 500 m.
            Assert.Equal("500 m", target.RangeText.text);
            Assert.True(target.ArmorProgressBar.gameObject.activeSelf && target.ShieldProgressBar.gameObject.activeSelf);
            // Shield 100 fills half the bar, as 50 fills a quarter of the player's with the same
            // generator.
            Assert.Equal(0.5f, Fill(target.ShieldProgressBar));
            var frame = Scene.Get<SpriteRenderer>(enemyObject, "_selectFrame");
            Assert.Equal(ColorHelper.SelectObjectColor, frame.color);

            Click(Object<StationLogic>(s => true));
            // Selecting the station leaves the enemy targeted, so its frame changes from the
            // selection colour to the target colour.
            Assert.Equal(ColorHelper.TargetColor, frame.color);
            // Clicking the target panel selects the targeted object again.
            target.TargetClick();
            Assert.Same(enemyObject, MainPlayerController.CurrentSelectedSpaceObject);

            // An asteroid after the ship shows no bars.
            Click(Object<AsteroidLogic>(a => true));
            Press(2);
            // A targeted asteroid hides both bars.
            Assert.False(target.ArmorProgressBar.gameObject.activeSelf || target.ShieldProgressBar.gameObject.activeSelf);
            Click(enemyObject);
            Press(2);

            // Once the targeted ship is marked for removal, the target is cleared and the panel
            // hides its name and bars.
            _enemy.CharacterName += "#remove_#";
            Scene.Frames(2);
            Assert.Null(MainDataModel.CurrentSelectedTarget);
            Assert.False(target.NameText.gameObject.activeSelf);
            Assert.False(target.ShieldProgressBar.gameObject.activeSelf);
        }

        [Fact]
        public void FunctionPanelListsFunctionsThenModulesThatSwitchOnAndOff()
        {
            MainDataModel.Ships.Add(_enemy);
            FunctionPanel();
            Begin();
            Click(Object<ShipLogic>(s => s.ThisShip == _enemy));

            // Sprite names of the buttons for a selected ship: three functions, then the fitted
            // modules in fit order, skipping those without a button.
            Assert.Equal("Sensor,Unselect,Untarget,DronesController,ShieldRecharger,LaserWeapon",
                string.Join(",", ViewGlobalController.FunctionPanelView.GetComponentsInChildren<SpaceFunctionUILogic>().Select(b => Scene.Get<Image>(b, "_functionImage").sprite.name)));

            // A module that needs no target switches on at once; its shade then runs down.
            Press(4);
            Assert.Contains("ShieldRecharger1", _server.Next(CommandEnum.ModuleOn));
            Assert.True(Scene.Get<Image>(Button(4), "_frameImage").gameObject.activeSelf);
            // The fade image starts almost full right after switching on.
            Assert.InRange(Scene.Get<Image>(Button(4), "_fadeImage").fillAmount, 0.9f, 1f);
            Press(4);
            Assert.Contains("ShieldRecharger1", _server.Next(CommandEnum.ModuleOff));
            Assert.False(Scene.Get<Image>(Button(4), "_frameImage").gameObject.activeSelf);

            // The laser needs a Ready target and enough energy.
            var laser = MainDataModel.PlayerShip.UserShipEquipment.Last();
            // With no target the laser stays off.
            Press(5);
            Assert.False(laser.IsActiveNow);
            MainDataModel.CurrentSelectedTarget = new Target(SpaceObjectType.MobShip, "Enemy", "EnemyShip", string.Empty, 0) { TargetState = TargetState.Ready };
            MainDataModel.PlayerShip.ShipCurrentValues.CurrentEnergy = 10;
            // With a Ready target but only 10 energy it stays off; 100 energy lets it switch on
            // and send the target.
            Press(5);
            Assert.False(laser.IsActiveNow);
            MainDataModel.PlayerShip.ShipCurrentValues.CurrentEnergy = 100;
            Press(5);
            Assert.True(laser.IsActiveNow);
            Assert.Contains("EnemyShip", _server.Next(CommandEnum.ModuleOn));
            Assert.True(Scene.Get<Image>(Button(5), "_frameImage").gameObject.activeSelf);

            // Unselecting drops the target: no module stays on or holds it.
            Press(1);
            // Unselect switches every module off and clears its target.
            Assert.DoesNotContain(MainDataModel.PlayerShip.UserShipEquipment, e => e.IsActiveNow || e.Target != null);
        }

        [Fact]
        public void TargetAndLootSendForTheWreckAndOutOfRangeTheLootRadiusShows()
        {
            // The wreck at 0.5 is in range; container 6 at 5 is out of range; container 9 is near
            // but belongs to another character.
            MainDataModel.Wrecks.Add(new Wreck { Id = 5, X = 0.5, Y = 0 });
            MainDataModel.Containers.Add(new Container { Id = 6, X = 5, Y = 0 });
            MainDataModel.Containers.Add(new Container { Id = 9, X = 0, Y = 0.5, OwnerCharacterName = "Other" });
            FunctionPanel();
            Begin();
            Click(MainObjectScript.WreckObjectList.Single());
            Assert.Equal("OpenOverview,Unselect,Target,Loot,OpenDroneControllerView", Functions());

            Press(2);
            Assert.Contains("\"ObjectId\":5", _server.Next(CommandEnum.TargetOn));
            Press(3);
            // Looting sends the wreck id as the payload and makes the cargo and wreck view
            // current.
            Assert.Equal("5", _server.Next(CommandEnum.GetWreckForLoot));
            Assert.Same(ViewGlobalController.CargoAndWreckView, ViewGlobalController.CurrentView);

            // Another's container offers nothing; one out of range shows its loot radius a while.
            Click(Object<ContainerLogic>(c => c.ThisObject.Id == 9));
            Press(3);
            // Another character's container does not show the loot radius.
            Assert.False(MainPlayerController.ViewLootRadius);
            var far = Object<ContainerLogic>(c => c.ThisObject.Id == 6);
            var radius = Scene.Get<GameObject>(far, "_lootRadius");
            Click(far);
            Assert.False(radius.activeSelf);
            Press(3);
            Assert.True(radius.activeSelf);
            // Out of range, no loot request goes out within 300 ms; `Next` throws
            // `TimeoutException` instead.
            Assert.Throws<TimeoutException>(() => _server.Next(CommandEnum.GetContainerForLoot, 300));
            // Thirty frames of 0.1 s, three seconds, hide the radius again.
            Scene.Frames(30);
            Assert.False(radius.activeSelf);
        }

        [Fact]
        public void DockInTheStationCircleUnselectOverviewAndDroneView()
        {
            MainDataModel.CurrentStation = new Station { StationName = "Альфа", X = 5, Y = 0 };
            FunctionPanel();
            Begin();
            var station = Object<StationLogic>(s => true);
            Click(station);
            // For a selected station, button 0 opens the overview (scanner view) and button 4 the
            // drone controller view.
            Press(0);
            Assert.Same(ViewGlobalController.ScannerView, ViewGlobalController.CurrentView);
            Press(4);
            Assert.Same(ViewGlobalController.DroneControllerView, ViewGlobalController.CurrentView);
            Press(1);
            Assert.Null(MainPlayerController.CurrentSelectedSpaceObject);
            // `Next` throws on a timeout, so this fails the test unless `TargetOff` was sent.
            _server.Next(CommandEnum.TargetOff);
            // With nothing selected, only the overview and the drone controller are offered.
            Assert.Equal("OpenOverview,OpenDroneControllerView", Functions());

            Click(station);
            Press(3);
            // At 5 units from the station, docking fails with an alert.
            Assert.Equal("Ошибка стыковки", MainController.AlertList.Single().Title);
            MainDataModel.PlayerShip.Move.NewDest = new SetNewDest { X = 4, Y = 0 };
            // Forty-five frames of 0.1 s bring the ship to x 4, one unit from the station, where
            // docking sends the character name and shows the loading view at state 1.
            Scene.Frames(45);
            Assert.Equal(4f, MainDataModel.PlayerShip.CurrentX);
            Press(3);
            Assert.Equal("\"Pilot\"", _server.Next(CommandEnum.Dock));
            Assert.Same(ViewGlobalController.LoadingView, ViewGlobalController.CurrentView);
            Assert.Equal(1, ((LoadingUI)ViewGlobalController.LoadingView).LoadingState);
        }

        [Fact]
        public void HudShowsTheBarsHidesWhileWarpingAndSelectsTheStation()
        {
            MainDataModel.CurrentStation = new Station { StationName = "Альфа", X = 3, Y = 4 };
            var hud = Scene.Object("InSpace", null, false).AddComponent<InSpaceUIViewLogic>();
            var bars = new[] { "Armor", "Shield", "Energy", "Fuel" }.Select(bar => Scene.Part<ProgressBar>(hud, "PlayerShip" + bar + "ProgressBar")).ToArray();
            foreach (var bar in bars)
            {
                Scene.Part<Image>(bar, "_fillImage");
            }
            foreach (var part in new[] { "InSpaceUI", "_dockingUI", "_selfDestructUI", "_lifeSavingUI" })
            {
                Scene.Set(hud, part, Scene.Object(part, hud.transform));
            }
            var stationButton = Scene.Button("StationPanel", hud.transform);
            // The station panel is a button, whose caption shows the station name and distance.
            Scene.Set(hud, "_stationPanelUI", stationButton.gameObject);
            Scene.Set(hud, "_currentTargetUI", TargetPanel());
            Scene.Set(hud, "_functionPanelUI", FunctionPanel());
            hud.gameObject.SetActive(true);
            hud.NeedUpdate = true;
            Begin();
            Scene.Frames(1);

            // Armor 80 of 200, shield 50 of 200, energy 100 of 150 and fuel 250 of 1000.
            Assert.Equal(new[] { 0.4f, 0.25f, 100f / 150f, 0.25f }, bars.Select(Fill));
            // The station at (3, 4) is 5 units away, shown as 500 m.
            Assert.Equal("Select Station\n500 m", stationButton.GetComponentInChildren<Text>().text);
            hud.SelectStationPanel();
            Assert.Same(Object<StationLogic>(s => true), MainPlayerController.CurrentSelectedSpaceObject);
            // Selecting the station from the panel also points the target pointers at it.
            Assert.Same(MainPlayerController.CurrentSelectedSpaceObject, TargetPointersController.PointersTarget);

            // The bars follow the app server's values and equipment.
            Send(CommandEnum.MainShipValue, new ShipCurrentValues { CurrentArmor = 90, CurrentEnergy = 12 }, () => Fill(bars[2]) == 12f / 150f);
            // Without a shield generator in the new fit, the shield bar hides.
            Send(CommandEnum.MainShipEquipment, Fit("Capacitor1", "Armor1"), () => !bars[1].gameObject.activeSelf);

            // A jump hides the panels; they show again once its exit is done at the destination.
            ViewGlobalController.InSpaceView = hud;
            var inSpaceUI = Scene.Get<GameObject>(hud, "InSpaceUI");
            var names = new[] { "Pilot", "Shuttle" };
            // A jump of a ship that this client does not hold changes nothing.
            _server.Send(CommandEnum.Jump, JsonConvert.SerializeObject(new[] { "Enemy", "EnemyShip" }));
            // The course to x 2 is sent before the jump and is where the ship stands after the
            // jump exit.
            _server.Send(CommandEnum.Move, JsonConvert.SerializeObject(new SetNewDest { ObjectType = SpaceObjectType.PlayerShip, Character = "Pilot", X = 2 }));
            // The player's own jump hides the in-space panels, the fast panel and the station
            // button.
            Send(CommandEnum.Jump, names, () => !inSpaceUI.activeSelf);
            Assert.False(ViewGlobalController.FastPanelView.gameObject.activeSelf);
            Assert.False(stationButton.gameObject.activeSelf);
            Send(CommandEnum.JumpExit, names, () => inSpaceUI.activeSelf);
            Assert.Equal(2f, MainDataModel.PlayerShip.CurrentX);
            // After `JumpExit` the warp is off and the panels show again.
            Assert.Equal(WarpingState.WarpOff, MainDataModel.PlayerShip.Move.WarpingState);
            Assert.True(ViewGlobalController.FastPanelView.gameObject.activeSelf);
        }

        [Fact]
        public void BeaconsLightBlocksInTurnAndOfferTheirFunctions()
        {
            var beacon = Scene.Object("Beacon", null, false).AddComponent<NavigationBeaconLogic>();
            var blocks = new List<SpriteRenderer>();
            var groups = new List<BeaconGroupLogic>();
            for (var g = 0; g < 2; g++)
            {
                var group = Scene.Add<BeaconGroupLogic>("Group", beacon.transform);
                // Two groups of three lights; the blocks list runs group by group, so each group
                // fills three characters of the lit string.
                var lights = Enumerable.Range(0, 3).Select(b => Scene.Add<LightingBlockLogic>("Light", group.transform)).ToList();
                foreach (var light in lights)
                {
                    blocks.Add(Scene.Part<SpriteRenderer>(light, "_imageSprite"));
                    Scene.Set(light, "_activeColor", Color.yellow);
                }
                Scene.Set(group, "_lightingBlocks", lights);
                groups.Add(group);
            }
            Scene.Set(beacon, "_dockBeaconGroups", groups);
            beacon.gameObject.SetActive(true);
            var loot = Scene.Add<LootObjectLogic>("Loot");
            FunctionPanel();
            Begin();

            // "1" for each block in the active colour, "0" otherwise.
            Func<string> lit = () => string.Concat(blocks.Select(b => b.color == Color.yellow ? "1" : "0"));
            Assert.Equal("100100", lit());
            // With 0.1 s frames and `Begin`'s one frame, the checks fall at 0.1 s, 0.6 s, 1.2 s
            // and 3.2 s. Both groups always light the same block.
            Scene.Frames(5);
            Assert.Equal("100100", lit());
            Scene.Frames(6);
            Assert.Equal("010010", lit());
            Scene.Frames(20);
            Assert.Equal("100100", lit());

            Click(beacon);
            // A beacon offers the function named `ConnectWithTerminal_TEst` between Unselect and
            // the drone controller.
            Assert.Equal("OpenOverview,Unselect,ConnectWithTerminal_TEst,OpenDroneControllerView", Functions());
            Click(loot);
            // The loot object, placed directly in the scene rather than made by the start, offers
            // Loot.
            Assert.Equal("OpenOverview,Unselect,Loot,OpenDroneControllerView", Functions());
        }
    }
}
