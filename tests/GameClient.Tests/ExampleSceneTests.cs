/*
 * Runs the example's full scene against two local scripted servers, one standing in for the login
 * server and one for the app server, and checks what reaches the views. Each reply is registered
 * before the scene is built, because a server sends its scripted replies as soon as it receives
 * the matching command. The test then polls until the chat and alert views show text, and checks
 * the game state and the text of each view. The model is static, so the constructor resets it
 * before each test, and Dispose exits the scene before closing both servers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameClient.Tests
{
    /// <summary>
    /// The example's scene, as the host builds it, run against scripted servers.
    /// </summary>
    [Collection("Engine")]
    public class ExampleSceneTests : IDisposable
    {
        private readonly LoopbackServer _login = new LoopbackServer();
        private readonly LoopbackServer _app = new LoopbackServer();

        /// <summary>
        /// The controller and data model are static and carry over between tests, so every field
        /// the scene reads is reset to the character-selection state before each test.
        /// </summary>
        public ExampleSceneTests()
        {
            EngineLoop.Reset();
            MainController.GameState = GameStateEnum.SelectCharacterMenu;
            MainController.AlertList = new System.Collections.Concurrent.BlockingCollection<AlertData>();
            MainController.AlertViewState = false;
            MainController.Route = new List<string>();
            MainDataModel.PlayerShip = null;
            MainDataModel.CurrentSelectedTarget = null;
            MainDataModel.MessageList = new List<ChatMessage>();
            MainDataModel.Ships = new List<ShipBasic>();
            SelectCharacterUIViewLogic.SelectedCharacterNumber = -1;
            MainObjectScript.CreatePlayerShip = false;
            SqlAdapter.DataSource.Source = new ClientDataSource();
        }

        public void Dispose()
        {
            MainObjectScript.Exit();
            _login.Dispose();
            _app.Dispose();
        }

        [Fact]
        public void TheSceneEntersTheGameAndItsViewsShowWhatTheServerSends()
        {
            var character = new Character
            {
                Name = "Астра",
                CurrentShip = new Ship { CharacterName = "Астра", ShipName = "Ласточка", ShipType = "Shuttle", ShipCurrentValues = new ShipCurrentValues { CurrentArmor = 60 } }
            };
            // The login server answers Login with a one-character list. The app server answers
            // Version with the client's own version, so the check passes. It answers CharSelection
            // with three frames in order: the character, a local chat message and an error text.
            _login.Answer(CommandEnum.Login, CommandEnum.CharSelection, new[] { character });
            _app.Answer(CommandEnum.Version, CommandEnum.Version, SqlAdapter.DataSource.ServerVersion);
            _app.Answer(CommandEnum.CharSelection, CommandEnum.CharSelection, character);
            _app.Answer(CommandEnum.CharSelection, CommandEnum.SMS, new ChatMessage { ChatId = "Local", Character = "Вега", Text = "Привет!", MessageType = MessageEnum.LocalChat });
            _app.Answer(CommandEnum.CharSelection, CommandEnum.Error, "Перезапуск сервера");

            // Build gets both server addresses, so the login and app clients run for real. Until
            // returns only once the chat and alert views are active and hold text, which means the
            // whole chain of frames has been handled.
            var screen = GameScene.Build(_login.Address, _app.Address, "pilot", 0);
            Scene.Until(() => Texts(screen, "ChatView").Length > 0 && Texts(screen, "AlertView").Length > 0);

            Assert.Equal(GameStateEnum.GameOnSpace, MainController.GameState);
            // The ship was sent with 60 current armor, and the in-space view must show it over a
            // maximum of 100.
            Assert.Contains("60/100", Texts(screen, "InSpaceView"));
            Assert.Equal(new[] { "(Local)Вега: Привет!" }, Texts(screen, "ChatView"));
            Assert.Equal(new[] { "Перезапуск сервера", "Ошибка сервера", "OK" }, Texts(screen, "AlertView"));
        }

        /// <summary>
        /// The texts a shown view shows.
        /// </summary>
        private static string[] Texts(GameObject screen, string view)
        {
            // Single fails the test if the view is missing or appears twice among the screen's
            // direct children. A view that is hidden in the hierarchy yields an empty array, which
            // keeps the Until wait going.
            var viewObject = Enumerable.Range(0, screen.transform.childCount).Select(i => screen.transform.GetChild(i)).Single(t => t.name == view);
            return viewObject.gameObject.activeInHierarchy
                ? viewObject.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)).ToArray()
                : new string[0];
        }
    }
}
