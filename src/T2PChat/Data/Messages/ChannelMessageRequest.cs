/*
 * Opcode 110 post to a named channel; the body is the message type as a 32-bit int, then the
 * channel name and the content as length-prefixed UTF-8.
 */
using T2PChat;
using T2PChat.Data;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages
{
    [Protocol(110)]
    public class ChannelMessageRequest : Message
    {
        #region Public Properties

        public string ChannelName { get; set; }
        public string Content { get; set; }
        public ChatMessageType MessageType { get; set; }
        #endregion
        #region Protected Methods

        protected override void OnSerialize(IO.MessageWriter writer)
        {
            // The base OnSerialize writes nothing, so the message type is the first field on the
            // wire.
            base.OnSerialize(writer);
            writer.Write((int)this.MessageType);
            writer.Write(this.ChannelName);
            writer.Write(this.Content);
        }
        #endregion
    }
}
