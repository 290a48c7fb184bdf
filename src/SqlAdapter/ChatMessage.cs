namespace SqlAdapter
{
    /// <summary>
    /// A chat message: the chat, the sender with portrait, the text and whether it was read.
    /// </summary>
    public class ChatMessage
    {
        public string ChatId;
        public string Character;
        public string Text;
        public MessageEnum MessageType;
        public int AvatarId;
        public bool MessageIsReaded { get; set; }
    }
}
