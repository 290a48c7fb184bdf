/*
 * Drives the start object (`MainObjectScript`) and the login and app clients against
 * `LoopbackServer` instances. The servers answer given commands with fixed replies and record the
 * commands and payloads they receive. `StartScene` builds the start with every serialized
 * reference filled by `View`, activates it, and waits until the login client is online. Each test
 * then runs engine frames through `Scene.Until` until the statics written by the message handlers
 * reach the expected state. The constructor clears every static model, controller and view field
 * that these paths read. `Dispose` stops the start and closes every server the test made.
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
    /// The start and the server clients, against login and app servers played by loopback sockets.
    /// </summary>
    [Collection("Engine")]
    public class ServerConnectionTests : IDisposable
    {
        /// <summary>
        /// Every server made through `NewServer` lands here, so `Dispose` closes each one even when
        /// a test fails halfway.
        /// </summary>
        private readonly List<LoopbackServer> _servers = new List<LoopbackServer>();
        /// <summary>
        /// Filled by `StartScene` from the start's `_createCharacterView` reference, so a test can
        /// wait for that view to become current.
        /// </summary>
        private CreateCharacterUIViewLogic _createView;

        public ServerConnectionTests()
        {
            EngineLoop.Reset();
            MainController.AlertList = new System.Collections.Concurrent.BlockingCollection<AlertData>();
            // Both clients are cleared, so `StartScene` can wait for a login client that this
            // test's start created.
            MainController.AppServerClient = null;
            MainController.LoginClient = null;
            MainController.IsValidVersion = false;
            MainController.GameState = GameStateEnum.SelectCharacterMenu;
            MainDataModel.PlayerShip = null;
            MainDataModel.CurrentCharacter = null;
            MainDataModel.CharacterList = new List<Character>();
            MainDataModel.Drones = new List<Drone>();
            MainDataModel.Containers = new List<Container>();
            MainDataModel.Contacts = new List<Contact>();
            MainDataModel.VotingList = new List<Feedback>();
            MainController.Route = new List<string>();
            // Starts at -1, so a value of 1 afterwards shows that the start selected the character
            // with that index.
            SelectCharacterUIViewLogic.SelectedCharacterNumber = -1;
            LoginUIViewLogic.NewStateIsSelectCharacter = false;
            CreateCharacterUIViewLogic.IsFailedCharacterCreate = false;
            MainObjectScript.CreatePlayerShip = false;
            MainObjectScript.IsNeedCreateCharacter = false;
            MainObjectScript.IsNeedVotingUpdate = false;
            // A zero offset, so any offset seen later was set by this test's `Time` answer.
            ServerTime.Offset = TimeSpan.Zero;
            SqlAdapter.DataSource.Source = new ClientDataSource();
            // Each named static field of `ViewGlobalController` gets a fresh, inactive
            // `BaseUIViewLogic`, so view switches land on this test's objects. `GetField` finds
            // only public fields, and a renamed field makes it return null and throw here.
            foreach (var name in new[] { "CurrentView", "InSpaceView", "EquipmentView", "FastPanelView", "DroneControllerView", "SelectCharacterView" })
            {
                typeof(ViewGlobalController).GetField(name).SetValue(null, Scene.Add<BaseUIViewLogic>(name, null, false));
            }
        }

        public void Dispose()
        {
            // `Exit` is static, so it also runs in the tests that connect an app client without
            // building a start.
            MainObjectScript.Exit();
            foreach (var server in _servers)
            {
                server.Dispose();
            }
        }

        [Fact]
        public void StartLogsInSelectsTheCharacterAndEntersTheGame()
        {
            var login = NewServer();
            var app = NewServer();
            // The login server answers `Login` with a `CharSelection` of two characters;
            // `StartScene` with number 1 picks "Астра", the second.
            login.Answer(CommandEnum.Login, CommandEnum.CharSelection, new[] { new Character { Name = "Вега" }, new Character { Name = "Астра" } });
            app.Answer(CommandEnum.Version, CommandEnum.Version, SqlAdapter.DataSource.ServerVersion);
            // The server's time is two hours ahead, so the client's offset comes out near 7200
            // seconds, as checked below.
            app.Answer(CommandEnum.Time, CommandEnum.Time, DateTime.Now.AddHours(2).Ticks);
            // The answer to the selected character carries a wallet of 1500, position (3, -4),
            // system 2 and one shield generator of capacity 200. These values come back as
            // `Wallet`, `CurrentPosition` and `ShieldMax`.
            app.Answer(CommandEnum.CharSelection, CommandEnum.CharSelection, new Character
            {
                Name = "Астра", Wallet = 1500, X = 3, Y = -4, SystemID = 2,
                CurrentShip = new Ship
                {
                    CharacterName = "Астра", ShipName = "Ласточка", ShipType = "Shuttle", ShipId = 7, HangarNumber = 4,
                    UserShipEquipment = new List<ShipEquipment>
                    {
                        new ShipEquipment { SlotId = 1, Item = new Item { Group = ItemGroupEnum.ShieldGenerator, ItemEquipment = new ItemEquipment { Capacity = 200 } } }
                    }
                }
            });

            // A route planned before: it is worked out again from the character's system.
            MainController.Route = new List<string> { "1", "3", "4", "5" };
            StartScene(login, app, 1);
            // `PlayerShip` is set only once the app server's character answer has been handled.
            Scene.Until(() => MainDataModel.PlayerShip != null);

            // The login server sees exactly these three commands, in this order.
            Assert.Equal(new[] { CommandEnum.Version, CommandEnum.Login, CommandEnum.FeedBack }, login.Commands);
            Assert.Equal("{\"Name\":\"pilot\"}", login.Payload(CommandEnum.Login));
            // Version goes 10 ms before Time, each on a send thread of its own, so a busy machine
            // may swap those two; Login and CharSelection follow 250 ms apart.
            var handshake = app.Commands;
            // `OrderBy` sorts the two commands by enum value, so they are compared whatever order
            // they arrived in.
            Assert.Equal(new[] { CommandEnum.Time, CommandEnum.Version }, handshake.Take(2).OrderBy(c => c).ToArray());
            // After the first two, only `Login` and `CharSelection` may follow, in that order.
            Assert.Equal(new[] { CommandEnum.Login, CommandEnum.CharSelection }, handshake.Skip(2).ToArray());
            Assert.Equal("\"Астра\"", app.Payload(CommandEnum.CharSelection));
            Assert.Equal(1, SelectCharacterUIViewLogic.SelectedCharacterNumber);
            Assert.True(MainController.IsValidVersion);
            Assert.InRange(ServerTime.Offset.TotalSeconds, 7199, 7201);
            Assert.Equal("Астра", MainDataModel.CurrentCharacter.Name);
            Assert.Equal(1500, MainDataModel.Wallet);
            var ship = MainDataModel.PlayerShip;
            Assert.Equal(new object[] { "Астра", "Ласточка", 7, 4, 200f, true }, new object[] { ship.CharacterName, ship.ShipName, ship.ShipId, ship.HangarNumber, ship.ShieldMax, ship.IsCurrentPlayer });
            Assert.Equal(new[] { 3d, -4d }, new[] { ship.Move.CurrentParameter.CurrentPosition.x, ship.Move.CurrentParameter.CurrentPosition.y });
            // The start takes the new ship in and the game goes on in space.
            Scene.Until(() => MainController.GameState == GameStateEnum.GameOnSpace);
            Assert.Same(ViewGlobalController.InSpaceView, ViewGlobalController.CurrentView);
            // From system 2, the planned route 1, 3, 4, 5 comes out as 2, 4, 5.
            Assert.Equal(new[] { "2", "4", "5" }, MainController.Route);
            Assert.Empty(MainController.AlertList);

            // A new location: the old one's asteroid leaves; the one sent right after stays.
            app.Send(CommandEnum.GetAsteroids, Json(new[] { new Asteroid { Id = 1 } }));
            // Waits for the first asteroid to be shown, so the instance change below has an object
            // to clear.
            Scene.Until(() => Asteroids().Contains(1));
            app.Send(CommandEnum.ChangeInstanse, Json(new Character { InstanceID = 11 }));
            app.Send(CommandEnum.GetAsteroids, Json(new[] { new Asteroid { Id = 2 } }));
            // Passes only once asteroid 1 is gone and 2 is the only one left.
            Scene.Until(() => Asteroids().SequenceEqual(new[] { 2 }));

            Assert.Equal(new[] { 2 }, MainDataModel.Asteroids.Select(a => a.Id));
            Assert.Equal(11, MainDataModel.CurrentCharacter.InstanceID);
        }

        [Fact]
        public void AnOtherServerVersionQueuesTheOutdatedAlertWhoseButtonExits()
        {
            var login = NewServer();
            var app = NewServer();
            login.Answer(CommandEnum.Login, CommandEnum.CharSelection, new[] { new Character { Name = "Астра" } });
            // Any version other than `DataSource.ServerVersion` counts as another version; "0.0.1"
            // appears in the alert text.
            app.Answer(CommandEnum.Version, CommandEnum.Version, "0.0.1");

            StartScene(login, app, 0);
            // Only the version answer is given, so the wait ends on the alert it queues.
            Scene.Until(() => MainController.AlertList.Count > 0);
            var alert = MainController.AlertList.Single();

            Assert.Equal("Устаревшая версия клиента", alert.Title);
            Assert.Equal("Необходимо обновить версию клиента до 0.0.1.", alert.Text);
            Assert.False(MainController.IsValidVersion);

            // The alert's first button requests quit, takes the login client offline and closes
            // both sockets; the wait below needs both servers closed.
            alert.FirstButtonAction();

            Assert.True(Application.IsQuitRequested);
            Assert.False(MainController.LoginClient.CurrentOnlineStatus);
            Scene.Until(() => login.Closed && app.Closed);
        }

        [Fact]
        public void AccountWithNoCharacterOpensCreationAndTheLoginAnswersReachTheirViews()
        {
            var login = NewServer();
            // An empty character list makes the start open the creation view instead of the
            // selection.
            login.Answer(CommandEnum.Login, CommandEnum.CharSelection, new Character[0]);
            // The command name is used as it stands; `login.Payload` below reads it back with the
            // same name.
            login.Answer(CommandEnum.CharСreation, CommandEnum.AddChar, new Character { Name = "Новичок" });

            StartScene(login, NewServer(), 0);
            Scene.Until(() => ViewGlobalController.CurrentView == _createView);

            Assert.True(_createView.gameObject.activeSelf);
            Assert.Equal("Выход", Scene.Get<Text>(_createView, "_backButtonText").text);
            // With no character chosen, the app client is not started.
            Assert.False(MainController.LoginClient.IsAppClientStarted);

            // A `CharBad` frame with a null payload queues the creation error alert.
            login.Send(CommandEnum.CharBad, "null");
            Scene.Until(() => MainController.AlertList.Count > 0);

            Assert.Equal("Ошибка создания персонажа.", MainController.AlertList.Single().Title);

            // The name goes into the private input field that `CreateCharacter` reads. The
            // `AddChar` answer then fills `CharacterList` and switches to the selection view.
            Scene.Get<InputField>(_createView, "_nameInputFieldStory").text = "Новичок";
            _createView.CreateCharacter();
            Scene.Until(() => ViewGlobalController.CurrentView == ViewGlobalController.SelectCharacterView);

            Assert.Contains("\"CharacterName\":\"Новичок\"", login.Payload(CommandEnum.CharСreation));
            Assert.Equal("Новичок", MainDataModel.CharacterList.Single().Name);
        }

        [Fact]
        public void HandlersReplaceAListUpdateInPlaceMarkRemovalAndReplaceTheContainer()
        {
            // A send that fails, here before any connect, leaves the later sends going.
            new netAPP.AppServerClient().send(CommandEnum.Time, null);
            // A 100 ms pause lets that send run and fail before the real client connects.
            System.Threading.Thread.Sleep(100);
            var app = NewServer();
            app.ConnectAppClient();
            // This drone object is kept so the test can check that updates are applied to it in
            // place.
            var drone = new Drone { Id = 1, ShipId = 7, IdOfDroneForCurrentShip = 2, CharacterName = "Вега" };
            MainDataModel.Drones.Add(drone);
            // Replaced by the contact list sent below, so it must be gone afterwards.
            MainDataModel.Contacts.Add(new Contact { CharacterName = "старый" });
            // Marked as new and with no loot, so the wait below ends only once the container sent
            // later has replaced it.
            MainDataModel.Containers.Add(new Container { Id = 201, IsNewObject = true, CharacterName = "Вега" });

            app.Send(CommandEnum.GetContactList, Json(new[] { new Contact { CharacterName = "Вега" }, new Contact { CharacterName = "Орион" } }));
            app.Send(CommandEnum.UpdateDrone, Json(new Drone { Id = 1, ShipId = 7, IdOfDroneForCurrentShip = 2, X = 2.5, Y = -1, CurrentArmor = 40 }));
            // Removal does not take the drone out of the list. It appends "#remove_#" to its
            // `CharacterName`, and the wait below watches for that.
            app.Send(CommandEnum.RemoveDrone, Json(new Drone { Id = 1, ShipId = 7, IdOfDroneForCurrentShip = 2 }));
            // The client now waits for a frame, whose length comes in two reads.
            Scene.Until(() => drone.CharacterName.EndsWith("#remove_#"));
            app.Send(CommandEnum.AddOrUpdateContainer, Json(new Container
            {
                Id = 201, IsNewObject = true, CharacterName = "Вега", ItemsForLoot = new List<CommonItem> { new CommonItem { ItemName = "Ore1", Count = 4 } }
            }), true);
            // The container arrives with loot, so a non-null `ItemsForLoot` shows the stored
            // container was replaced.
            Scene.Until(() => MainDataModel.Containers.Single().ItemsForLoot != null);

            Assert.Equal(new[] { "Вега", "Орион" }, MainDataModel.Contacts.Select(c => c.CharacterName));
            Assert.Same(drone, MainDataModel.Drones.Single());
            Assert.Equal(new[] { 2.5, -1, 40 }, new[] { drone.X, drone.Y, drone.CurrentArmor });
            Assert.Equal("Вега#remove_#", drone.CharacterName);
            Assert.Equal(4, MainDataModel.Containers.Single().ItemsForLoot.Single().Count);
        }

        [Fact]
        public void ABadPayloadQueuesTheErrorAlertSendsFeedBackAndStopsTheClient()
        {
            var app = NewServer();
            app.ConnectAppClient();
            // The offset makes the client's server time today at 15.7 hours, that is 15:42, so the
            // feedback text starts with "15:42:".
            ServerTime.Offset = DateTime.Today.AddHours(15.7) - DateTime.Now;

            // Malformed JSON under `GetAsteroids` makes the client queue an alert, send `FeedBack`
            // and stop, which closes the server's socket.
            app.Send(CommandEnum.GetAsteroids, "{not json");
            Scene.Until(() => app.Closed);

            var alert = MainController.AlertList.Single();
            Assert.Equal("Ошибка!", alert.Title);
            // The code in the text is the integer value of `GetAsteroids`, after a plus sign.
            Assert.Equal("Ошибка сети с внутренним кодом +" + (int)CommandEnum.GetAsteroids, alert.Text);
            // The feedback payload is a JSON string. It holds the time, the command name and the
            // Newtonsoft.Json exception's type name.
            var feedBack = JsonConvert.DeserializeObject<string>(app.Payload(CommandEnum.FeedBack));
            Assert.StartsWith("15:42:", feedBack);
            Assert.Contains(":GetAsteroids:Newtonsoft.Json.", feedBack);
            Assert.False(MainController.AppServerClient.work);
        }

        private LoopbackServer NewServer()
        {
            var server = new LoopbackServer();
            _servers.Add(server);
            return server;
        }

        /// <summary>
        /// The start as the scene holds it, with its settings and every scene reference set, run
        /// until it has connected to the login server.
        /// </summary>
        private void StartScene(LoopbackServer login, LoopbackServer app, int characterNumber)
        {
            // Added inactive, so its settings and references are all in place before its startup
            // callbacks run on activation.
            var main = Scene.Add<MainObjectScript>("Main", null, false);
            Scene.Set(main, "_loginServerAddress", login.Address);
            Scene.Set(main, "_appServerAddress", app.Address);
            Scene.Set(main, "_loginName", "pilot");
            Scene.Set(main, "_characterNumber", characterNumber);
            // `View` must run before the creation view is read, since it is what creates that
            // view.
            View(main);
            _createView = Scene.Get<CreateCharacterUIViewLogic>(main, "_createCharacterView");
            main.gameObject.SetActive(true);
            // Returns only after the login client reports online; on failure `Until` times out
            // after five seconds.
            Scene.Until(() => MainController.LoginClient != null && MainController.LoginClient.CurrentOnlineStatus);
        }

        /// <summary>
        /// Sets each serialized reference of the component to an object of its own: inactive, with
        /// its own references set to child objects, for those of the start; a child object for the
        /// others.
        /// </summary>
        private static void View(Component component)
        {
            // Private fields declared in base classes are not returned by `GetFields` on the
            // derived type, so only the component's own fields are filled.
            foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                // Only `SerializeField` references of a `Component` type or of `GameObject` are
                // filled; other serialized fields keep their defaults.
                if (field.IsDefined(typeof(SerializeField), false) && (typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(GameObject)))
                {
                    // The start's parts become inactive root objects. Parts of any other component
                    // become active children of it.
                    var part = Scene.Object(field.Name, component is MainObjectScript ? null : component.transform, !(component is MainObjectScript));
                    // `GameObject` fields get the object itself; component fields get a component
                    // of the field's type added to it.
                    field.SetValue(component, field.FieldType == typeof(GameObject) ? (object)part : part.AddComponent(field.FieldType));
                    if (component is MainObjectScript && field.FieldType != typeof(GameObject))
                    {
                        // Runs one level down only: a part's own parts are filled as children, and
                        // the recursion stops there because the part is not a `MainObjectScript`.
                        View((Component)field.GetValue(component));
                    }
                }
            }
        }

        /// <summary>
        /// The ids of the asteroids that the scene shows.
        /// </summary>
        private static int[] Asteroids()
        {
            // `Where(a => a)` uses Unity's bool conversion, so objects without an `AsteroidLogic`,
            // or with a destroyed one, are skipped.
            return MainObjectScript.InstanceObjectList.Select(o => o.GetComponent<AsteroidLogic>()).Where(a => a).Select(a => a.ThisObject.Id).ToArray();
        }

        private static string Json(object data)
        {
            return JsonConvert.SerializeObject(data);
        }
    }
}
