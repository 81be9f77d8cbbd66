/*
 * Opcode 109 reply naming a channel that could not be joined; the body is only that name, as a
 * length-prefixed UTF-8 string.
 */
using T2PChat;
using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages
{
    [Protocol(109)]
    public class JoinChannelFailedResponse : Message
    {
        #region Public Properties
        
        public string ChannelName { get; set; }
        
        #endregion
        #region Protected Methods
        
        protected override void OnDeserialize(IO.MessageReader reader)
        {
            this.ChannelName = reader.ReadString();
        }
        #endregion
    }
}
