/*
 * Checks how the dialog view handles nodes placed in MainDataModel.CurrentDialog. It covers the
 * phrase buttons, the NPC card and portrait, the NPC text built from node text ids and the
 * mission, the loading panel, and what is sent when a phrase is chosen. ShowNode sets the node and
 * both update flags, then runs one frame, and that is how each test makes the view redraw. Node
 * "BB" asks the server for station events, and a null node closes the view, returning to the space
 * or the station view. The last fact uses a full built scene and a loopback app server, so the
 * nodes arrive over the network.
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
    public class DialogUITests
    {
        private readonly DialogUIViewLogic _view;
        private readonly Image _portrait;
        private readonly Text _info;
        private readonly Text _npcText;
        private readonly ListUI _list;
        private readonly GameObject _loading;

        public DialogUITests()
        {
            EngineLoop.Reset();
            // The status begins as Empty so the BB test can see it become SendedToServer.
            MainDataModel.CheckNewDialogEventStatus = MainDataModel.CheckDialogEventStatus.Empty;
            MainDataModel.CurrentCharacter = new Character { Name = "Орион" };
            MainController.GameState = GameStateEnum.GameOnStation;
            var window = Scene.Object("DialogView", null, false);
            _view = window.AddComponent<DialogUIViewLogic>();
            _portrait = Scene.Add<Image>("Portrait", window.transform);
            _info = Scene.Add<Text>("Info", window.transform);
            _npcText = Scene.Add<Text>("NpcText", window.transform);
            _list = Scene.Add<ListUI>("ScrollView", window.transform);
            _loading = Scene.Object("Loading", window.transform);
            var phrasePrefab = Scene.Object("PhraseItem", null, false);
            Scene.Button("PhraseButton", phrasePrefab.transform);
            Scene.Set(_view, "_currentContactImage", _portrait);
            Scene.Set(_view, "_currentContactInfo", _info);
            Scene.Set(_view, "_npcPhraseText", _npcText);
            Scene.Set(_view, "_scrollView", _list);
            Scene.Set(_view, "_listItemPrefab", phrasePrefab);
            Scene.Set(_view, "_loadingPanel", _loading);
            ViewGlobalController.FastPanelView = Scene.Add<BaseUIViewLogic>("FastPanel");
            // The dock and fast-panel views are registered globally, because a closed dialog can
            // return to the dock view.
            ViewGlobalController.StationOnlyDockView = Scene.Add<BaseUIViewLogic>("StationView", null, false);
            window.SetActive(true);
            ViewGlobalController.CurrentView = _view;
            // One frame runs after activation so the view's first update has finished before a
            // test shows its node.
            EngineLoop.RunFrame(0.1f);
        }

        /// <summary>
        /// Sets the node, raises both update flags, then runs one frame so the view rebuilds from
        /// the node.
        /// </summary>
        private void ShowNode(DialogNode node)
        {
            MainDataModel.CurrentDialog = node;
            _view.NeedUpdate = true;
            _view.NeedUpdateDialog = true;
            EngineLoop.RunFrame(0.1f);
        }

        private Button[] PhraseButtons()
        {
            // The phrase buttons live in the scroll list, one per phrase, in node order.
            return _list.GetComponentsInChildren<Button>();
        }

        [Fact]
        public void NodeShowsPhrasesAndNpcAndAChosenPhraseIsSentByIndex()
        {
            var mission = new MissionInfo { TargetStationName = "Вега-3", ItemName = "Руда", Count = 5, Reward = 900 };
            ShowNode(new DialogNode
            {
                NodeName = "A1",
                Phrases = new List<string> { "Accept", "Decline" },
                CurrentNodeTextId = new List<string> { "Greeting", "DeliveryOffer" },
                CurrentMission = mission,
                NPC = new Agent { Name = "Кира", Corporation = new Corporation { Name = "Астра" }, AgentLevel = 2, AvatarId = 14 }
            });

            // Buttons show a display text for each phrase id, not the raw id.
            Assert.Equal(new[] { "Берусь.", "Не сейчас." }, PhraseButtons().Select(b => b.GetComponentInChildren<Text>().text));
            Assert.Equal("Имя: Кира\nКорпорация: Астра\nУровень агента: 2", _info.text);
            Assert.True(_portrait.gameObject.activeSelf);
            Assert.Equal("Portrait/14", _portrait.sprite.Path);
            // The NPC text joins the text of each CurrentNodeTextId with a newline. The delivery
            // offer is filled from the mission's count, item, station and reward.
            Assert.Equal("Приветствую, пилот. Чем могу помочь?\nНужно доставить 5 ед. груза «Руда» на станцию Вега-3. Награда: 900 кр.", _npcText.text);
            // The loading panel stays hidden until a phrase is chosen.
            Assert.False(_loading.activeSelf);

            using (var server = new LoopbackServer())
            {
                server.ConnectAppClient();
                // Clicking the second button sends its index, 1, and shows the loading panel while
                // the next node is awaited.
                PhraseButtons()[1].onClick.Invoke();

                Assert.True(_loading.activeSelf);
                Assert.Equal("1", server.Next(CommandEnum.SelectDialogPhrase));
            }
        }

        [Fact]
        public void WithoutNodeTextsTheNpcBlockShowsTheMissionSummary()
        {
            ShowNode(new DialogNode
            {
                NodeName = "M1",
                Phrases = new List<string> { "Accept" },
                CurrentMission = new MissionInfo { Name = "Доставка", TargetStationName = "Вега-3", Reward = 900 },
                NPC = new Agent { Name = "Кира", Corporation = new Corporation { Name = "Астра" } }
            });

            // With no text ids, the NPC block falls back to the mission's name, target station and
            // reward.
            Assert.Equal("Задание: Доставка\nСтанция назначения: Вега-3\nНаграда: 900 кр.", _npcText.text);
        }

        [Fact]
        public void NodeBBAsksForStationEventsAndNoDialogReturnsToTheBaseView()
        {
            using (var server = new LoopbackServer())
            {
                server.ConnectAppClient();
                // Node BB is not drawn. Instead the view shows loading, marks the event check as
                // sent and sends the station-events command.
                ShowNode(new DialogNode { NodeName = "BB" });

                Assert.True(_loading.activeSelf);
                Assert.Equal(MainDataModel.CheckDialogEventStatus.SendedToServer, MainDataModel.CheckNewDialogEventStatus);
                server.Next(CommandEnum.CheckStationEventsAfterDocking);
            }

            ViewGlobalController.InSpaceView = Scene.Add<BaseUIViewLogic>("InSpaceView", null, false);
            MainController.GameState = GameStateEnum.GameOnSpace;
            // A null node closes the dialog. With InStation left false it opens InSpaceView, even
            // though the game state would allow either view.
            ShowNode(null);
            Assert.False(_view.gameObject.activeSelf);
            Assert.Same(ViewGlobalController.InSpaceView, ViewGlobalController.CurrentView);
            Assert.True(ViewGlobalController.InSpaceView.gameObject.activeSelf);

            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, _view);
            MainDataModel.CurrentCharacter.InStation = true;
            // The same null node, with the character now in a station, opens the dock view
            // instead.
            ShowNode(null);
            Assert.False(_view.gameObject.activeSelf);
            Assert.Same(ViewGlobalController.StationOnlyDockView, ViewGlobalController.CurrentView);
            Assert.True(ViewGlobalController.StationOnlyDockView.gameObject.activeSelf);
        }

        [Fact]
        public void EachNodeTheAppServerSendsOpensTheSceneDialogViewAndANullNodeClosesIt()
        {
            // Builds the whole scene, takes its first DialogUIViewLogic (inactive ones included),
            // and runs a frame so the scene's scripts start.
            var view = Example.GameScene.Build("127.0.0.1:1", "127.0.0.1:1", "pilot", 0).GetComponentsInChildren<DialogUIViewLogic>(true)[0];
            EngineLoop.RunFrame(0.1f);
            using (var server = new LoopbackServer())
            {
                server.ConnectAppClient();
                var npc = new Agent { Name = "Кира", Corporation = new Corporation { Name = "Астра" } };
                // Every SelectDialogPhrase from the client is answered with this A2 node.
                server.Answer(CommandEnum.SelectDialogPhrase, CommandEnum.GetDialog, new DialogNode { NodeName = "A2", Phrases = { "Bye" }, CurrentNodeTextId = { "Bye" }, NPC = npc });
                // The first node comes right behind the docked character: both land before one frame.
                server.Send(CommandEnum.CharSelection, Newtonsoft.Json.JsonConvert.SerializeObject(new Character { Name = "Орион", InStation = true, CurrentShip = new Ship { CharacterName = "Орион", ShipType = "Shuttle" } }));
                server.Send(CommandEnum.GetDialog, Newtonsoft.Json.JsonConvert.SerializeObject(new DialogNode { NodeName = "A1", Phrases = { "AskWork", "Bye" }, CurrentNodeTextId = { "Greeting" }, NPC = npc }));
                // Waits up to three seconds for both flags, which shows the reader thread received
                // the character and the node before any frame ran.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => MainObjectScript.IsNeedDialogUpdate && MainObjectScript.ReloadLocation, 3000));

                var phrases = Phrases(view, "Есть ли для меня работа?", "До встречи.");
                Assert.Same(view, ViewGlobalController.CurrentView);
                Assert.Equal("Приветствую, пилот. Чем могу помочь?", Scene.Get<Text>(view, "_npcPhraseText").text);
                phrases[0].onClick.Invoke();

                // AskWork is at index 0. The A2 reply replaces the phrases and the NPC text, and
                // hides the loading panel.
                Assert.Equal("0", server.Next(CommandEnum.SelectDialogPhrase));
                Phrases(view, "До встречи.");
                Assert.Equal("До встречи.", Scene.Get<Text>(view, "_npcPhraseText").text);
                Assert.False(Scene.Get<GameObject>(view, "_loadingPanel").activeSelf);

                // A JSON null node closes the view on a later frame. Because the character is in a
                // station, the view returns to the dock view.
                server.Send(CommandEnum.GetDialog, "null");
                Scene.Until(() => !view.gameObject.activeSelf);
                Assert.False(view.gameObject.activeSelf);
                Assert.Same(ViewGlobalController.StationOnlyDockView, ViewGlobalController.CurrentView);
            }
            // Exits the built scene's main script before the next test.
            MainObjectScript.Exit();
        }

        /// <summary>
        /// The phrase buttons, once the frames show those phrases.
        /// </summary>
        private static Button[] Phrases(DialogUIViewLogic view, params string[] texts)
        {
            // Runs frames until the button texts equal the expected ones in order, then asserts
            // the same so a mismatch names both sequences.
            Scene.Until(() => view.GetComponentsInChildren<Button>().Select(b => b.GetComponentInChildren<Text>().text).SequenceEqual(texts));
            Assert.Equal(texts, view.GetComponentsInChildren<Button>().Select(b => b.GetComponentInChildren<Text>().text));
            return view.GetComponentsInChildren<Button>();
        }
    }
}
