/*
 * Opcode 111 private message to one user; the body is a fixed 32-bit int, then the target user id
 * and the content as length-prefixed UTF-8.
 */
using T2PChat;
using T2PChat.Data;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages
{
    [Protocol(111)]
    public class WhisperMessageRequest : Message
    {
        #region Public Properties

        public string Content { get; set; }
        public string ToUserId { get; set; }
        #endregion
        #region Protected Methods

        protected override void OnSerialize(IO.MessageWriter writer)
        {
            // The literal goes out as a 32-bit int through Write(int), in the leading slot where
            // ChannelMessageRequest writes its message type.
            writer.Write(101);
            writer.Write(this.ToUserId);
            writer.Write(this.Content);
        }
        #endregion
    }
}
