namespace T2PChat.Data {
  /// <summary>
  /// Sent as a single byte.
  /// </summary>
  public enum ChatErrorCode : byte {
    LoginDuplicated = 1
  }
}
