/*
 * Shows a local chat feed in a scrolling list and sends typed messages to the app server. Every
 * half second Update takes one unread message of the watched types from the shared
 * MainDataModel.MessageList, marks it read, and appends it to its own list and to the list UI. The
 * list UI calls SetItemData back with an index into that local list to fill each row, so the two
 * lists must grow together. The input-finish and send-button handlers both go through
 * MessageForSend.
 */
using SqlAdapter;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

internal class ChatUIViewLogic : BaseUIViewLogic
{
    [SerializeField]
    private ListUI _scrollView;
    [SerializeField]
    private GameObject _listItemPrefab;
    [SerializeField]
    private InputField _chatInputField;

    /// <summary>
    /// Messages already shown, in display order; the indexes passed to SetItemData point into this
    /// list, so an item is added here together with the list UI add.
    /// </summary>
    private List<ChatMessage> _currentChatMessages = new List<ChatMessage>();
    private List<MessageEnum> ChatMessageTypes = new List<MessageEnum>() { MessageEnum.LocalChat };

    /// <summary>
    /// Time.time at which the next unread message may be taken; it starts at 0, so the first Update
    /// takes one at once.
    /// </summary>
    private float nextTimeForNewMessage;
    /// <summary>
    /// With 0.5 seconds, a burst of four unread messages appears over about two seconds, one per
    /// tick.
    /// </summary>
    private float deltaForNewMessage = 0.5f; //пол секунды

    internal int CountOfNewMessages
    {
        get
        {
            // Counts unread messages of the watched types not written by the current character,
            // while Update takes the character's own messages as well.
            return MainDataModel.MessageList.Count(item => !item.MessageIsReaded && ChatMessageTypes.Contains(item.MessageType) && 
                                                               item.Character != MainDataModel.CurrentCharacter.Name);
        }
    }

    private void OnEnable()
    {
        if (_scrollView == null)
        {
            Debug.Log("_scrollView is not set.");
            enabled = false;
        }
        if (_listItemPrefab == null)
        {
            Debug.Log("_listItemPrefab is not set.");
            enabled = false;
        }
    }

    // Use this for initialization
    private void Start()
    {
        // Registers SetItemData as the row filler and the prefab used for rows; this must run
        // before Update starts adding items.
        _scrollView.Init(SetItemData, true, _listItemPrefab.gameObject);
    }
	
    // Update is called once per frame
    private void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
        }
        if (Time.time >= nextTimeForNewMessage)
        {
            nextTimeForNewMessage = Time.time + deltaForNewMessage;
            // Marking the message read keeps it from being picked again on the next tick.
            var newMessage = MainDataModel.MessageList.FirstOrDefault(item => !item.MessageIsReaded && ChatMessageTypes.Contains(item.MessageType));
            if (newMessage != null)
            {
                newMessage.MessageIsReaded = true;
                _currentChatMessages.Add(newMessage);
                _scrollView.Add(newMessage);
            }
            // The fast panel is flagged on every tick, whether or not a message was taken.
            ViewGlobalController.FastPanelView.NeedUpdate = true;
        }
    }

    private void MessageForSend()
    {
        if (!string.IsNullOrEmpty(_chatInputField.text))
        {
            // Nothing is added locally here; the feed grows only from MessageList in Update.
            MainController.AppServerClient.send(CommandEnum.SMS, new ChatMessage()
            {
                ChatId = "local",
                Character = MainDataModel.CurrentCharacter.Name,
                Text = _chatInputField.text,
                MessageType = MessageEnum.LocalChat,
                AvatarId = MainDataModel.CurrentCharacter.AvatarId
            });
            _chatInputField.text = string.Empty;            
        }
    }

    private void SetItemData(int index, GameObject listUIItem)
    {
        // A row lacking either a Text or an Image child is logged and left unfilled.
        var currentText = listUIItem.GetComponentInChildren<Text>();
        var itemImage = listUIItem.GetComponentInChildren<Image>();
        if (currentText == null || itemImage == null)
        {
            Debug.LogError("Ошибка чата");
            return;
        }

        var chatMessage = _currentChatMessages[index];
        // Chat id "local", character "Pilot" and text "hi" give "(local)Pilot: hi".
        currentText.text = "(" + chatMessage.ChatId + ")" + chatMessage.Character + ": " + chatMessage.Text;

        SpriteHelper.LoadPicture(SpriteTypeEnum.Portrait, chatMessage.AvatarId, itemImage);
    }

    public void TextForChatFinishInput()
    {
        MessageForSend();
    }

    public void SendMessage()
    {
        MessageForSend();
    }
}
