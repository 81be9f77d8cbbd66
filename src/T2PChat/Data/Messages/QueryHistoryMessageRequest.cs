/*
 * Opcode 121 request for a channel's past messages; the body is only the channel name, as a
 * length-prefixed UTF-8 string.
 */
using T2PChat;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages
{
	[Protocol(121)]
	public class QueryHistoryMessageRequest : Message
	{
		#region Public Properties
		
		public string ChannelName { get; set; }
		#endregion
		
		#region Protected Methods
		protected override void OnSerialize(IO.MessageWriter writer)
		{
			writer.Write(this.ChannelName);
		}
		#endregion
	}
}
