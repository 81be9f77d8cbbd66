/*
 * Opcode 100 login that ChatClient.Connect sends right after the socket opens.
 */
using T2PChat;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages {
  [Protocol(100)]
  public class LoginRequest : Message {
    #region Public Properties

    public string Nickname { get; set; }
    public string ServerKey { get; set; }
    public string UserId { get; set; }
    #endregion
    #region Protected Methods

    /// <summary>
    /// The wire order is server key, user id, then nickname, each length-prefixed UTF-8, which
    /// differs from the property order.
    /// </summary>
    protected override void OnSerialize(IO.MessageWriter writer) {
      writer.Write(this.ServerKey);
      writer.Write(this.UserId);
      writer.Write(this.Nickname);
    }
    #endregion
  }
}
