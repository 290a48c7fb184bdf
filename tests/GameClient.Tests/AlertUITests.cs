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

        public AlertUITests()
        {
            EngineLoop.Reset();
            AlertUI.ResultValue = string.Empty;
            var window = Scene.Object("AlertView", null, false);
            _alert = window.AddComponent<AlertUI>();
            _title = Scene.Add<Text>("Title", window.transform);
            _text = Scene.Add<Text>("Text", window.transform);
            _ok = Scene.Button("Ok", window.transform);
            _yes = Scene.Button("Yes", window.transform);
            _no = Scene.Button("No", window.transform);
            var input = Scene.Add<InputField>("Input", window.transform);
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
            MainController.AlertViewState = true;
            _alert.InitAlert(new AlertData { AlertType = AlertType.AlertYesNo, FirstButton = "Да", SecondButton = "Нет", FirstButtonAction = () => ran = true });

            Assert.True(_yes.gameObject.activeSelf);
            Assert.True(_no.gameObject.activeSelf);
            Assert.False(_ok.gameObject.activeSelf);
            Assert.Equal("Нет", _no.GetComponentInChildren<Text>().text);

            _alert.YesResultAlert();

            Assert.True(ran);
            Assert.Equal(":Yes", AlertUI.ResultValue);
            Assert.False(_alert.gameObject.activeSelf);
            Assert.False(MainController.AlertViewState);
        }
    }
}
