namespace T2PChat.Data {
  /// <summary>
  /// Sent as an int. 0 is a plain text message.
  /// </summary>
  public enum ChatMessageType {
    UserVoice = 1,
    Recruit = 2,
    FormTeam = 3,
    SenceCopyInvite = 4
  }
}
