/*
 * Opcode 112 channel post received from the server, carrying the message type, sender id and name,
 * recipient name and content.
 */
using T2PChat;
using T2PChat.Data;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages
{
    [Protocol(112)]
    public class ChannelMessageResponse : Message
    {
        #region Public Properties

        public string Content { get; set; }
        public string FromUserId { get; set; }
        public string FromUserName { get; set; }
        public ChatMessageType MessageType { get; set; }
        public string ToUserName { get; set; }
        #endregion
        #region Protected Methods

        protected override void OnDeserialize(IO.MessageReader reader)
        {
            // Fields are read in wire order: a 32-bit int type, then four length-prefixed UTF-8
            // strings. Changing this order would misread every field after it.
            this.MessageType = (ChatMessageType)reader.ReadInt32();
            this.FromUserId = reader.ReadString();
            this.FromUserName = reader.ReadString();
            this.ToUserName = reader.ReadString();
            this.Content = reader.ReadString();
        }
        #endregion
    }
}
