using T2PChat.Data;

namespace T2PChat.Data
{
	/// <summary>
	/// This class has no members.
	/// </summary>
	public class ChatMessage
	{
		#region Public Properties

		#endregion
	}
}
