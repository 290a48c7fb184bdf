/*
 * Wires a feedback form by hand and checks two things. The send button shows only when the field
 * has text, and pressing it sends a FeedBack frame only for 1 to 255 characters, clearing the
 * field once sent.
 */
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameClient.Tests
{
    [Collection("Engine")]
    public class FeedBackUITests
    {
        [Fact]
        public void SendsOneToTwoHundredFiftyFiveCharactersAndShowsSendOnlyWithText()
        {
            EngineLoop.Reset();
            var form = Scene.Object("FeedBackView", null, false);
            var view = form.AddComponent<FeedBackUIViewLogic>();
            var input = Scene.Add<InputField>("Input", form.transform);
            var send = Scene.Button("Send", form.transform);
            Scene.Set(view, "_feedBackInputField", input);
            Scene.Set(view, "_sendFeedBackButton", send);
            form.SetActive(true);
            send.onClick.AddListener(view.SendFeedBack);

            input.text = string.Empty;
            view.ChangeTextCommand();
            Assert.False(send.gameObject.activeSelf);
            input.text = "Спасибо";
            view.ChangeTextCommand();
            Assert.True(send.gameObject.activeSelf);

            using (var server = new LoopbackServer())
            {
                server.ConnectAppClient();
                // A 256-character text is refused, and the field keeps it. An empty text is
                // refused as well.
                input.text = new string('а', 256);
                send.onClick.Invoke();
                Assert.Equal(256, input.text.Length);
                input.text = string.Empty;
                send.onClick.Invoke();
                input.text = new string('б', 255);
                send.onClick.Invoke();

                Assert.Equal(string.Empty, input.text);
                // Next skips frames of other commands and returns the first FeedBack frame. That
                // frame holds the 255 characters, so neither of the refused texts was sent.
                Assert.Equal(new string('б', 255), Newtonsoft.Json.JsonConvert.DeserializeObject<string>(server.Next(CommandEnum.FeedBack)));
            }
        }
    }
}
