/*
 * Holds the settable values of a chat connection: host and port, a key, the user's id and
 * nickname, and the heartbeat interval. The class does no checking of its own.
 */
namespace T2PChat.Data.Configs {
  public class ChatConfig {
    #region Public Properties

    public string Host { get; set; }
    public int Port { get; set; }
    public string ServerKey { get; set; }
    public string UserId { get; set; }
    public string Nickname { get; set; }

    /// <summary>
    /// Seconds between heartbeats.
    /// </summary>
    public float HeartbeatInterval { get; set; }
    #endregion
  }
}
