namespace T2PChat.Data
{
	/// <summary>
	/// Where a chat message belongs on the chat panel. System holds the invitations (recruiting,
	/// teams, scene copies) sent on the world channel.
	/// </summary>
	public enum ChatChannel
	{
		World,
		League,
		Whisper,
		System
	}
}
