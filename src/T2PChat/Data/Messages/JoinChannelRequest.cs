/*
 * Opcode 107 request to join a channel; the body is only the channel name, as a length-prefixed
 * UTF-8 string.
 */
using T2PChat;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages
{
	[Protocol(107)]
	public class JoinChannelRequest : Message {
		#region Public Properties
		
		public string ChannelName { get; set; }
		#endregion
		
		#region Protected Methods
		
		protected override void OnSerialize(IO.MessageWriter writer)
		{
			// ChannelName must be set; encoding a null string throws.
			writer.Write(this.ChannelName);
		}
		#endregion
	}
}
