/*
 * Builds a fast panel by hand, with one slot per FastUICount, and checks that the slots follow the
 * game state. The panel and each slot are static and must be wired before use. The first test
 * checks that the icons match the station or space set, that the counters come from the data
 * model, and that opening a view by click or by name moves the highlight. The second test uses a
 * real login client against a port with nothing on it. It checks that the offline mark turns red,
 * that retries wait for the set time, that login resumes once a server listens, and that the
 * server clock redraws once a second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameClient.Tests
{
    [Collection("Engine")]
    public class FastPanelUITests
    {
        private readonly FastPanelUIViewLogic _panel;
        private readonly List<FastUIItem> _slots = new List<FastUIItem>();
        private readonly Image _online;
        private readonly Text _clock;

        public FastPanelUITests()
        {
            // Slot activity, the current list, the game state, the model lists and the server time
            // offset are all static, so each one is reset before every test.
            EngineLoop.Reset();
            foreach (var fastUI in FastPanelUIViewLogic.StationFastUI.Concat(FastPanelUIViewLogic.SpaceFastUI))
            {
                fastUI.IsActive = false;
            }
            FastPanelUIViewLogic.CurrentFastUIList = new List<FastUI>();
            MainController.GameState = GameStateEnum.GameOnStation;
            MainController.Route = new List<string>();
            MainDataModel.CurrentCharacter = new Character { Name = "pilot" };
            MainDataModel.MessageList = new List<ChatMessage>();
            MainDataModel.Contacts = new List<Contact>();
            DataSource.Source = new ClientDataSource();
            ServerTime.Offset = TimeSpan.Zero;
            netAPP.LoginServerClient.IsWaitingForNewInstanceConnect = false;

            // The panel is created inactive so that nothing runs before the test turns it on. Each
            // slot gets its button, its icon and two count blocks, which are set into the private
            // fields the slot logic reads.
            _panel = Scene.Add<FastPanelUIViewLogic>("FastPanel", null, false);
            for (var i = 0; i < FastPanelUIViewLogic.FastUICount; i++)
            {
                var slot = Scene.Add<FastUIItem>("Slot" + i, _panel.transform);
                Scene.ButtonPart(slot, "Button");
                Scene.Part<Image>(slot, "Icon");
                Scene.Set(slot, "_countBlock", Scene.Add<Text>("Count", slot.transform).gameObject);
                Scene.Set(slot, "_count2Block", Scene.Add<Text>("Count2", slot.transform).gameObject);
                _slots.Add(slot);
            }
            _online = Scene.Part<Image>(_panel, "_onlineStatusImage");
            _clock = Scene.Part<Text>(_panel, "_timerText");
            Scene.Set(_panel, "_fastUIList", _slots);

            ViewGlobalController.FastPanelView = _panel;
            ViewGlobalController.ChatView = Scene.Add<ChatUIViewLogic>("Chat", null, false);
            ViewGlobalController.TerminalTabControllerView = Scene.Add<BaseUIViewLogic>("Terminal", null, false);
            ViewGlobalController.MenuPanelView = Scene.Add<BaseUIViewLogic>("Menu", null, false);
            ViewGlobalController.CurrentView = Scene.Add<BaseUIViewLogic>("Station");
        }

        /// <summary>
        /// Gives null when the count block is hidden, so a test can tell a hidden counter apart
        /// from one that shows a value.
        /// </summary>
        private string Count(FastUIItem slot, string name = "Count")
        {
            var text = slot.transform.GetComponentsInChildren<Text>(true).First(t => t.name == name);
            return text.gameObject.activeInHierarchy ? text.text : null;
        }

        [Fact]
        public void SlotsShowTheSetOfTheGameStateAndOpenTheirViewsWithCounters()
        {
            // One of the three messages comes from the current character, and the chat slot is
            // expected to count 2.
            MainDataModel.MessageList = new[] { "a", "b", "pilot" }.Select(name => new ChatMessage { Character = name, MessageType = MessageEnum.LocalChat }).ToList();
            MainController.Route = new List<string> { "A", "B", "C", "D" };
            using (var server = new LoopbackServer())
            {
                server.ConnectLoginClient();
                _panel.SetActive(true);
                Scene.Frames(1);

                // In the station state the five slots must show these icons, in this order.
                Assert.Equal(new[] { "CharacterTabController", "Market", "ShipAndDock", "Terminal", "Chat" }, _slots.Select(s => s.Icon.sprite.name));
                Assert.Equal("2", Count(_slots[4]));

                // Clicking the fourth slot opens the terminal view and gives that slot the
                // selected icon colour.
                _slots[3].Button.onClick.Invoke();
                Scene.Frames(1);

                Assert.True(ViewGlobalController.TerminalTabControllerView.gameObject.activeSelf);
                Assert.Equal(ColorHelper.FastIconSelectColor_icon, _slots[3].Icon.color);

                // The lower-case name still opens the chat. It becomes the current view, closes
                // the terminal and moves the highlight from the fourth slot to the fifth.
                _panel.OpenUIByName("chat");
                Scene.Frames(1);

                Assert.Same(ViewGlobalController.ChatView, ViewGlobalController.CurrentView);
                Assert.False(ViewGlobalController.TerminalTabControllerView.gameObject.activeSelf);
                Assert.Equal(ColorHelper.FastIconUnselectColor_icon, _slots[3].Icon.color);
                Assert.Equal(ColorHelper.FastIconSelectColor_icon, _slots[4].Icon.color);

                // Opening and closing the menu takes effect at once, with no frame in between, and
                // opening it flags the menu for an update.
                _panel.OpenUIByName("OpenMenu");
                Assert.True(ViewGlobalController.MenuPanelView.gameObject.activeSelf);
                Assert.True(ViewGlobalController.MenuPanelView.NeedUpdate);
                _panel.OpenUIByName("CloseMenu");
                Assert.False(ViewGlobalController.MenuPanelView.gameObject.activeSelf);

                // After one frame in space, the second slot switches to Maps and shows a count of
                // 3 for the four route points.
                MainController.GameState = GameStateEnum.GameOnSpace;
                Scene.Frames(1);

                Assert.Equal("Maps", _slots[1].Icon.sprite.name);
                Assert.Equal("3", Count(_slots[1]));

                // SetCountParametersForFastUI is called directly: one contact fills the first
                // counter and two agents fill the second.
                MainDataModel.Contacts.Add(new Contact());
                MainDataModel.AgentsOnStation = new List<Agent> { new Agent(), new Agent() };
                FastPanelUIViewLogic.SetCountParametersForFastUI(FastUIType.Contacts, _slots[0]);

                Assert.Equal("1", Count(_slots[0]));
                Assert.Equal("2", Count(_slots[0], "Count2"));
            }
        }

        [Fact]
        public void OfflineShowsRedAndReconnectsAndTheServerClockShowsOnceASecond()
        {
            // The server clock at 15:42: the panel shows the 24-hour clock.
            ServerTime.Offset = DateTime.Today.AddHours(15.7) - DateTime.Now;
            // Binding port 0 lets the system choose a free port. Stopping the listener leaves
            // nothing listening there, so the login client's first connection attempt fails.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // The login server is down at start, and again after the link is lost: each time the
            // panel shows red, retries at the pace set, and logs in once the server is up.
            MainController.LoginClient = new netAPP.LoginServerClient(null, -1);
            MainController.LoginClient.start("127.0.0.1:" + port);
            _panel.SetActive(true);
            // The first run starts with the server down. The second run starts after the server
            // from the first run has been disposed and the link lost. Both runs must go through
            // the same path: red, wait, log in.
            for (var run = 0; run < 2; run++)
            {
                Thread.Sleep(300);
                Scene.Frames(2, 0.3f);
                while (netAPP.LoginServerClient.Reconnecting)
                {
                    Thread.Sleep(10);
                }

                Assert.True(_online.gameObject.activeSelf);
                Assert.Equal(Color.red, _online.color);
                Assert.True(netAPP.LoginServerClient.TimeForNextReconnect > DateTime.Now);

                // The server now listens on the same port. The next reconnect time is still in the
                // future, so after a frame the server must have received no commands.
                using (var server = new LoopbackServer(port))
                {
                    Thread.Sleep(300);
                    Scene.Frames(1, 0.3f);
                    Assert.Empty(server.Commands);

                    // Moving the reconnect time into the past lets the next frame reconnect. Next
                    // then waits for the Login frame, after which the offline mark hides.
                    netAPP.LoginServerClient.TimeForNextReconnect = DateTime.Now.AddSeconds(-1);
                    Scene.Frames(1, 0.3f);
                    server.Next(CommandEnum.Login);
                    Scene.Frames(1, 0.3f);

                    Assert.False(_online.gameObject.activeSelf);
                }
            }
            // The clock runs on, once a second.
            var shown = _clock.text;
            // The text is read before the offset moves two hours ahead. After the first 0.5 step
            // it must not change. After the second step the clock redraws and shows 17:42.
            ServerTime.Offset += TimeSpan.FromHours(2);
            Scene.Frames(1, 0.5f);

            Assert.Equal("15:42", shown.Substring(0, 5));
            Assert.Equal(shown, _clock.text);

            Scene.Frames(1, 0.5f);

            Assert.Equal("17:42", _clock.text.Substring(0, 5));
            MainController.LoginClient.stop();
        }
    }
}
