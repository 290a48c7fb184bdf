/*
 * Drives the alert window through its three shapes (OK only, yes/no, and text with yes/cancel) and
 * through the queue that MainController.AlertList feeds. Each test starts from a freshly built
 * window wired by field name, an empty static result string, a new queue and a cleared view-state
 * flag, because those statics outlive a single test. The last test runs MainObjectScript frames to
 * show that queued alerts come up one per close, in queue order. This also holds for six hundred
 * server errors sent from another thread over a loopback app connection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameClient.Tests
{
    [Collection("Engine")]
    public class AlertUITests
    {
        private readonly AlertUI _alert;
        private readonly Text _title;
        private readonly Text _text;
        private readonly Button _ok;
        private readonly Button _yes;
        private readonly Button _no;
        private readonly InputField _input;

        /// <summary>
        /// The constructor runs before every fact, so each test gets a new window and reset
        /// statics. The window starts inactive so its components are wired before it wakes.
        /// </summary>
        public AlertUITests()
        {
            EngineLoop.Reset();
            // ResultValue accumulates across answers, as the ":Yes:No" in the third test shows, so
            // it must be cleared here.
            AlertUI.ResultValue = string.Empty;
            MainController.AlertList = new System.Collections.Concurrent.BlockingCollection<AlertData>();
            MainController.AlertViewState = false;
            var window = Scene.Object("AlertView", null, false);
            _alert = window.AddComponent<AlertUI>();
            _title = Scene.Add<Text>("Title", window.transform);
            _text = Scene.Add<Text>("Text", window.transform);
            _ok = Scene.Button("Ok", window.transform);
            _yes = Scene.Button("Yes", window.transform);
            _no = Scene.Button("No", window.transform);
            var input = _input = Scene.Add<InputField>("Input", window.transform);
            // The placeholder is a separate Text child, and the text-alert test reads it back
            // through this component.
            input.placeholder = Scene.Add<Text>("Placeholder", input.transform);
            Scene.Set(_alert, "_titleText", _title);
            Scene.Set(_alert, "_alertText", _text);
            Scene.Set(_alert, "_okButton", _ok);
            Scene.Set(_alert, "_yesButton", _yes);
            Scene.Set(_alert, "_noButton", _no);
            Scene.Set(_alert, "_textInputField", input);
            window.SetActive(true);
        }

        [Fact]
        public void OkAlertShowsTitleTextAndOnlyOk()
        {
            // No AlertType is given, so the default type yields the OK-only alert.
            _alert.InitAlert(new AlertData { Title = "Внимание", Text = "Нет связи" });

            Assert.Equal("Внимание", _title.text);
            Assert.Equal("Нет связи", _text.text);
            Assert.True(_ok.gameObject.activeSelf);
            Assert.Equal("OK", _ok.GetComponentInChildren<Text>().text);
            Assert.False(_yes.gameObject.activeSelf);
            Assert.False(_no.gameObject.activeSelf);
        }

        [Fact]
        public void YesOfYesNoAlertRunsFirstActionAndCloses()
        {
            var ran = false;
            // Set beforehand so the test can see YesResultAlert clear it.
            MainController.AlertViewState = true;
            _alert.InitAlert(new AlertData { AlertType = AlertType.AlertYesNo, FirstButton = "Да", SecondButton = "Нет", FirstButtonAction = () => ran = true });

            Assert.True(_yes.gameObject.activeSelf);
            Assert.True(_no.gameObject.activeSelf);
            Assert.False(_ok.gameObject.activeSelf);
            Assert.Equal("Нет", _no.GetComponentInChildren<Text>().text);

            _alert.YesResultAlert();

            Assert.True(ran);
            // Answering appends ":Yes" to the result and deactivates the window.
            Assert.Equal(":Yes", AlertUI.ResultValue);
            Assert.False(_alert.gameObject.activeSelf);
            Assert.False(MainController.AlertViewState);
        }

        [Fact]
        public void YesOfTextAlertPassesTheTypedTextAndNoRunsSecondAction()
        {
            string typed = null;
            _alert.InitAlert(new AlertData { AlertType = AlertType.AlertTextYesCancel, Placeholder = "Имя", CurrentText = "Вега", ActionWithTextForFirstButton = text => typed = text });

            Assert.True(_input.gameObject.activeSelf);
            Assert.Equal("Вега", _input.text);
            Assert.Equal("Имя", _input.placeholder.GetComponent<Text>().text);
            // Stands in for the user overwriting the prefilled text. The action must receive the
            // edited value, not CurrentText.
            _input.text = "Лира";
            _alert.YesResultAlert();
            Assert.Equal("Лира", typed);

            var declined = false;
            // The previous answer closed the window, so it is reactivated before reuse.
            _alert.gameObject.SetActive(true);
            _alert.InitAlert(new AlertData { AlertType = AlertType.AlertYesNo, SecondButtonAction = () => declined = true });
            // Switching to a yes/no alert must hide the input that the previous text alert showed.
            Assert.False(_input.gameObject.activeSelf);
            _alert.NoResultAlert();

            Assert.True(declined);
            // The result carries both answers because it was not reset between them.
            Assert.Equal(":Yes:No", AlertUI.ResultValue);
            Assert.False(_alert.gameObject.activeSelf);
        }

        [Fact]
        public void TheStartShowsQueuedAlertsOneAfterAnother()
        {
            var main = Scene.Add<MainObjectScript>("Main", null, false);
            // Every private Component field of MainObjectScript gets a bare, inactive object of
            // its own type, so its startup finds no null parts.
            foreach (var field in typeof(MainObjectScript).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => typeof(Component).IsAssignableFrom(f.FieldType)))
            {
                field.SetValue(main, Scene.Object(field.Name, null, false).AddComponent(field.FieldType));
            }
            Scene.Set(main, "_loginName", string.Empty);
            Scene.Set(main, "_loginServerAddress", "127.0.0.1:1");
            ViewGlobalController.AlertView = _alert;
            // The alert starts hidden, so seeing it active proves the queue consumer opened it.
            _alert.gameObject.SetActive(false);
            MainController.AlertList.Add(new AlertData { Title = "Первое" });
            MainController.AlertList.Add(new AlertData { Title = "Второе", AlertType = AlertType.AlertYesNo });
            main.gameObject.SetActive(true);

            // After two frames the first queued alert is shown and one alert remains in the queue.
            Scene.Frames(2);
            Assert.True(_alert.gameObject.activeSelf);
            Assert.Equal("Первое", _title.text);
            Assert.Single(MainController.AlertList);

            // Closing lets the next frame take the second alert. That alert is a yes/no one, and
            // it sets AlertViewState.
            _alert.CloseAlert();
            Scene.Frames(1);

            Assert.True(_alert.gameObject.activeSelf);
            Assert.Equal("Второе", _title.text);
            Assert.True(_yes.gameObject.activeSelf);
            Assert.True(MainController.AlertViewState);
            Assert.Empty(MainController.AlertList);

            // The app client's reader thread queues the server's errors while the frames show them.
            _alert.CloseAlert();
            // Six hundred distinct texts let the test check both order and loss. The loop records
            // each shown text and closes the alert so the next one can come up.
            var sent = Enumerable.Range(0, 600).Select(i => "Ошибка " + i).ToList();
            var shown = new List<string>();
            using (var app = new LoopbackServer())
            {
                app.ConnectAppClient();
                new Thread(() => sent.ForEach(text => app.Send(CommandEnum.Error, "\"" + text + "\""))).Start();
                // The ten-second cap ends the loop if alerts stop arriving, so the final equality
                // fails instead of the test hanging.
                var deadline = System.DateTime.Now.AddSeconds(10);
                while (System.DateTime.Now < deadline && shown.Count < sent.Count)
                {
                    Scene.Frames(1);
                    if (MainController.AlertViewState)
                    {
                        shown.Add(_text.text);
                        _alert.CloseAlert();
                    }
                }
            }
            Assert.Equal(sent, shown);
            // Exits the script and clears the static login client so later tests start without
            // them.
            MainObjectScript.Exit();
            MainController.LoginClient = null;
        }
    }
}
