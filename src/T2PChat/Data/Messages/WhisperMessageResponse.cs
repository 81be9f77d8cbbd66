/*
 * Opcode 113 private message received; it has the same fields and layout as the channel message
 * response.
 */
using T2PChat;
using T2PChat.Data;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages
{
    [Protocol(113)]
    public class WhisperMessageResponse : Message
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
            // Read in wire order: a 32-bit int type, then sender id, sender name, recipient name
            // and content as length-prefixed UTF-8.
            this.MessageType = (ChatMessageType)reader.ReadInt32();
            this.FromUserId = reader.ReadString();
            this.FromUserName = reader.ReadString();
            this.ToUserName = reader.ReadString();
            this.Content = reader.ReadString();
        }
        #endregion
    }
}
