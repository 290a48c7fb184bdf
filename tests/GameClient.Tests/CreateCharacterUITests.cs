/*
 * Walks the character-creation view through its story steps and its plain form, then through
 * creation on a loopback login server and the character selection that follows. The constructor
 * builds one child per private field the view needs. It stores each child in _parts, keyed by
 * field name, so the helpers can read back texts, visibility and sprites. It also resets the
 * static flags and the alert queue that the view reads. SetDefaultInit(true) is the path whose
 * Back quits the application, while SetDefaultInit(false) is the cancel path back to the selection
 * view.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameClient.Tests
{
    [Collection("Engine")]
    public class CreateCharacterUITests
    {
        private readonly CreateCharacterUIViewLogic _view;
        private readonly Dictionary<string, Component> _parts = new Dictionary<string, Component>();

        public CreateCharacterUITests()
        {
            EngineLoop.Reset();
            MainController.AlertList = new System.Collections.Concurrent.BlockingCollection<AlertData>();
            CreateCharacterUIViewLogic.IsFailedCharacterCreate = false;
            LoginUIViewLogic.NewStateIsSelectCharacter = false;
            MainController.GameState = GameStateEnum.SelectCharacterMenu;
            var window = Scene.Object("CreateCharacterView", null, false);
            _view = window.AddComponent<CreateCharacterUIViewLogic>();
            // Panels are held by the view as GameObjects, so Part passes the object rather than
            // the Transform for these fields.
            foreach (var field in new[] { "_resultCreatingPanel", "_startStoryPanel", "_stepWithNameInput", "_stepWithAvatarSelect", "_stepWithSelectClass" })
            {
                Part<Transform>(field, window);
            }
            foreach (var field in new[] { "_nameInputField", "_nameInputFieldStory" })
            {
                Part<InputField>(field, window);
            }
            foreach (var field in new[] { "_portraitImage", "_classIcon", "_portraitImageStory" })
            {
                Part<Image>(field, window);
            }
            foreach (var field in new[] { "_classInfo", "_backButtonText", "_storyStepText", "_classInfoStory" })
            {
                Part<Text>(field, window);
            }
            ViewGlobalController.SelectCharacterView = Scene.Add<SelectCharacterUIViewLogic>("SelectCharacterView", null, false);
            // Fills the selection view's own parts so it can list the created character later on.
            Example.SceneLoader.Fill(ViewGlobalController.SelectCharacterView);
            window.SetActive(true);
            ViewGlobalController.CurrentView = _view;
        }

        /// <summary>
        /// Creates a child of type T named after the field, records it in _parts and assigns it to
        /// the view's field. A Transform part is assigned as its GameObject.
        /// </summary>
        private void Part<T>(string field, GameObject window) where T : Component
        {
            var part = Scene.Add<T>(field, window.transform);
            _parts[field] = part;
            Scene.Set(_view, field, part is Transform ? (object)part.gameObject : part);
        }

        private string Text(string field)
        {
            var part = _parts[field];
            // Each text field is either an InputField or a Text, so this reads whichever one the
            // part is.
            return part is InputField ? ((InputField)part).text : ((Text)part).text;
        }

        private bool Shown(string field)
        {
            return _parts[field].gameObject.activeSelf;
        }

        private string Sprite(string field)
        {
            return ((Image)_parts[field]).sprite.Path;
        }

        [Fact]
        public void StoryStepsCheckTheNameWrapPortraitAndClassThenTheResultCreatesTheCharacter()
        {
            _view.SetDefaultInit(true);

            Assert.Equal("Выход", Text("_backButtonText"));
            Assert.Equal(TextHelper.GetStartStoryText(1), Text("_storyStepText"));
            Assert.True(Shown("_startStoryPanel") && Shown("_stepWithNameInput"));
            Assert.False(Shown("_resultCreatingPanel") || Shown("_stepWithSelectClass"));

            // The first step runs with no name and the second with a two-letter name. Both are
            // refused, each adds one alert, and the name step stays shown.
            _view.NextStoryStep();
            ((InputField)_parts["_nameInputFieldStory"]).text = "Ян";
            _view.NextStoryStep();
            Assert.Equal(new[] { "Введите имя персонажа.", "Имя персонажа должно быть длиннее 3ех символов." }, MainController.AlertList.Select(a => a.Text));
            Assert.True(Shown("_stepWithNameInput"));

            // GetRandomName fills both name inputs, so the story input ends up matching the form
            // input.
            _view.GetRandomName();
            Assert.True(Text("_nameInputField").Length >= 3);
            Assert.Equal(Text("_nameInputField"), Text("_nameInputFieldStory"));

            _view.NextStoryStep();
            Assert.True(Shown("_stepWithSelectClass"));
            Assert.Equal(TextHelper.GetStartStoryText(2), Text("_storyStepText"));
            // Stepping through classes updates the icon and both info texts. The class the last
            // call lands on is the one sent below.
            _view.NextClass(false);
            Assert.Equal("Equipment/WreckAnalyzer", Sprite("_classIcon"));
            Assert.StartsWith("Исследователь\n", Text("_classInfoStory"));
            _view.NextClass(true);
            Assert.StartsWith("Универсал\n", Text("_classInfo"));
            _view.NextClass(false);

            // Two steps are taken here, and the avatar step appears after the second one.
            _view.NextStoryStep();
            _view.NextStoryStep();
            Assert.True(Shown("_stepWithAvatarSelect"));
            // Going back from the first portrait wraps to "Portrait/22", and going forward returns
            // to "Portrait/1". The final call leaves 22 selected, and that value is sent below.
            _view.NextAvatar(false);
            Assert.Equal("Portrait/22", Sprite("_portraitImageStory"));
            _view.NextAvatar(true);
            Assert.Equal("Portrait/1", Sprite("_portraitImage"));
            _view.NextAvatar(false);

            _view.NextStoryStep();
            Assert.Equal(TextHelper.GetStartStoryText(5), Text("_storyStepText"));
            _view.NextStoryStep();
            Assert.True(Shown("_resultCreatingPanel"));
            Assert.False(Shown("_startStoryPanel"));
            // Still only the two name alerts, because the later steps raised none.
            Assert.Equal(2, MainController.AlertList.Count);

            using (var login = new LoopbackServer())
            using (var app = new LoopbackServer())
            {
                // The login server answers the creation command with an AddChar that carries the
                // new character.
                login.Answer(CommandEnum.CharСreation, CommandEnum.AddChar, new Character { Name = "Новичок" });
                MainDataModel.CharacterList = new List<Character>();
                MainController.AppServerClient = new netAPP.AppServerClient();
                MainController.LoginClient = new netAPP.LoginServerClient(app.Address, -1);
                // The login client connects and sends its login before CreateCharacter runs, so
                // the test consumes that command first.
                MainController.LoginClient.start(login.Address);
                login.Next(CommandEnum.Login);
                _view.CreateCharacter();

                var sent = JsonConvert.DeserializeObject<CreateCharacter>(login.Next(CommandEnum.CharСreation));
                // The name, avatar and class sent match the last selections made on the story
                // steps.
                Assert.Equal(new object[] { Text("_nameInputFieldStory"), 22, 6 }, new object[] { sent.CharacterName, sent.AvatarId, sent.StartClass });

                // The created character shows in the selection view; choosing it enters the game with it.
                Scene.Until(() => ViewGlobalController.SelectCharacterView.isActiveAndEnabled);
                Scene.Frames(1);
                // Only one button exists, because the character list was emptied above and only
                // the created character is added.
                var item = ViewGlobalController.SelectCharacterView.GetComponentsInChildren<Button>().Single();
                Assert.Equal("Новичок", item.GetComponentInChildren<Text>().text);
                item.onClick.Invoke();

                Assert.Equal("\"Новичок\"", app.Next(CommandEnum.CharSelection));
                // Choosing it sends its name to the app server and records index 0 as the selected
                // character.
                Assert.Equal(0, SelectCharacterUIViewLogic.SelectedCharacterNumber);
                // Both clients are stopped while the loopback servers still exist.
                MainController.AppServerClient.stop();
                MainController.LoginClient.stop();
            }

            // With the SetDefaultInit(true) setup, Back quits the application.
            _view.Back();
            Assert.True(Application.IsQuitRequested);
        }

        [Fact]
        public void RefusalAlertsAndTheNewCharacterFlagOrBackOpenTheSelection()
        {
            _view.SetDefaultInit(false);
            // The cancel setup gives the back button a different label, and Back opens the
            // selection view instead of quitting.
            Assert.Equal("Отмена", Text("_backButtonText"));
            _view.Back();
            Assert.Same(ViewGlobalController.SelectCharacterView, ViewGlobalController.CurrentView);
            Assert.False(Application.IsQuitRequested);

            // Reopens this view so the frame checks below run on it.
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, _view);
            // The failed-creation flag makes the next frame queue a single alert with an error
            // title.
            CreateCharacterUIViewLogic.IsFailedCharacterCreate = true;
            EngineLoop.RunFrame(0.1f);
            Assert.Equal("Ошибка создания персонажа.", MainController.AlertList.Single().Title);

            // The state is moved away from character selection first so the flag's effect can be
            // seen. The frame sets the state back to selection, swaps the views and clears the
            // flag.
            MainController.GameState = GameStateEnum.GameOnStation;
            LoginUIViewLogic.NewStateIsSelectCharacter = true;
            EngineLoop.RunFrame(0.1f);

            Assert.Equal(GameStateEnum.SelectCharacterMenu, MainController.GameState);
            Assert.False(_view.gameObject.activeSelf);
            Assert.True(ViewGlobalController.SelectCharacterView.gameObject.activeSelf);
            Assert.False(LoginUIViewLogic.NewStateIsSelectCharacter);
        }
    }
}
