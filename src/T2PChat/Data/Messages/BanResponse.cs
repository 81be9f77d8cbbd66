/*
 * Opcode 117 message; it reads no body, because it keeps the empty OnDeserialize.
 */
using T2PChat;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages
{
	[Protocol(117)]
	public class BanResponse : Message
	{
		#region Public Properties

		#endregion
	}
}
