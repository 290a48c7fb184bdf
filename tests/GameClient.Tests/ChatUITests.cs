/*
 * Tests both directions of the chat view. Messages in MainDataModel.MessageList move into the
 * scroll list over time, and typed text goes to the app server as an SMS command. The constructor
 * sets a current character and an empty message list, and wires an item prefab with an avatar
 * image and a line text. It also registers the chat and fast-panel views globally, because a shown
 * message flags the fast panel for update.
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
    public class ChatUITests
    {
        private readonly ChatUIViewLogic _chat;
        private readonly ListUI _list;
        private readonly InputField _input;

        public ChatUITests()
        {
            EngineLoop.Reset();
            MainDataModel.CurrentCharacter = new Character { Name = "Орион", AvatarId = 3 };
            MainDataModel.MessageList = new List<ChatMessage>();
            var window = Scene.Object("ChatView", null, false);
            _chat = window.AddComponent<ChatUIViewLogic>();
            _list = Scene.Add<ListUI>("ScrollView", window.transform);
            _input = Scene.Add<InputField>("Input", window.transform);
            var itemPrefab = Scene.Object("ChatItem", null, false);
            Scene.Add<Image>("Avatar", itemPrefab.transform);
            Scene.Add<Text>("Line", itemPrefab.transform);
            Scene.Set(_chat, "_scrollView", _list);
            Scene.Set(_chat, "_listItemPrefab", itemPrefab);
            Scene.Set(_chat, "_chatInputField", _input);
            ViewGlobalController.FastPanelView = Scene.Add<BaseUIViewLogic>("FastPanel");
            ViewGlobalController.ChatView = _chat;
            window.SetActive(true);
        }

        /// <summary>
        /// Builds a local-chat message. The "(local)" prefix in the rendered lines matches the
        /// ChatId set here.
        /// </summary>
        private static ChatMessage Message(string character, string text, int avatarId)
        {
            return new ChatMessage { ChatId = "local", Character = character, Text = text, AvatarId = avatarId, MessageType = MessageEnum.LocalChat };
        }

        private List<string> Lines()
        {
            // Each item has one Text child, so this returns one line per shown message, in list
            // order.
            return _list.GetComponentsInChildren<Text>().Select(t => t.text).ToList();
        }

        [Fact]
        public void UnreadMessagesMoveIntoTheListOneEachHalfSecondAndOnlyOthersCount()
        {
            MainDataModel.MessageList.Add(Message("Вега", "привет", 7));
            MainDataModel.MessageList.Add(Message("Орион", "здравствуй", 3));
            MainDataModel.MessageList.Add(Message("Лира", "кто на станции?", 9));
            MainDataModel.MessageList.Add(new ChatMessage { Character = "Лира", MessageType = MessageEnum.ContactEnter });
            // Four messages are queued but the count is 2, because neither the player's own
            // message nor the contact-enter event is counted.
            Assert.Equal(2, _chat.CountOfNewMessages);

            // The first frame moves one message into the list straight away.
            EngineLoop.RunFrame(0.1f);
            Assert.Equal(new[] { "(local)Вега: привет" }, Lines());
            Assert.Equal("Portrait/7", _list.GetComponentInChildren<Image>().sprite.Path);
            Assert.Equal(1, _chat.CountOfNewMessages);
            Assert.True(ViewGlobalController.FastPanelView.NeedUpdate);

            // Four more frames are not enough for the next line, but the fifth brings it, matching
            // the half-second pace in the test name.
            Scene.Frames(4);
            Assert.Single(Lines());
            Scene.Frames(1);
            Assert.Equal(2, Lines().Count);
            // The count is still 1, because the second line is the player's own message, which was
            // never counted.
            Assert.Equal(1, _chat.CountOfNewMessages);
            Scene.Frames(5);
            Scene.Frames(5);

            Assert.Equal(new[] { "(local)Вега: привет", "(local)Орион: здравствуй", "(local)Лира: кто на станции?" }, Lines());
            Assert.Equal(0, _chat.CountOfNewMessages);
            // The contact-enter event is never shown as a line and stays unread.
            Assert.False(MainDataModel.MessageList[3].MessageIsReaded);
        }

        [Fact]
        public void TypedTextIsSentAsSmsWithNameAndAvatarAndEmptyTextSendsNothing()
        {
            using (var server = new LoopbackServer())
            {
                server.ConnectAppClient();
                // Empty text is submitted first. The first SMS read below carries the later text,
                // which proves the empty submit sent nothing.
                _input.text = string.Empty;
                _chat.SendMessage();
                _input.text = "всем привет";
                // Finishing input sends the text and clears the field.
                _chat.TextForChatFinishInput();

                Assert.Equal(string.Empty, _input.text);
                var sms = JsonConvert.DeserializeObject<ChatMessage>(server.Next(CommandEnum.SMS));
                Assert.Equal("всем привет", sms.Text);
                Assert.Equal("Орион", sms.Character);
                Assert.Equal(3, sms.AvatarId);
                Assert.Equal(MessageEnum.LocalChat, sms.MessageType);
            }
        }
    }
}
