using T2PChat.Data;

namespace T2PChat.Data
{
	/// <summary>
	/// One message of the chat panel: where it belongs, who sent it and what it says.
	/// </summary>
	public class ChatMessage
	{
		#region Public Properties
		public ChatChannel Channel { get; set; }
		public string SenderId { get; set; }
		public string SenderName { get; set; }
		public string Content { get; set; }
		public ChatMessageType Type { get; set; }
		#endregion
	}
}
