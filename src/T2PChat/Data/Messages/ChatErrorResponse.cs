/*
 * Opcode 5 error reply whose body is a single byte cast to ChatErrorCode; ChatClient disconnects
 * when the code is LoginDuplicated.
 */
using T2PChat;
using T2PChat.Data;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages
{
  [Protocol(5)]
  public class ChatErrorResponse : Message {
    #region Public Properties
    
    public ChatErrorCode Code { get; set; }
    
    #endregion
    #region Protected Methods

    protected override void OnDeserialize(IO.MessageReader reader) {
      this.Code = (ChatErrorCode)reader.ReadByte();
    }
    #endregion
  }
}
