using System.Collections.Generic;

namespace T2PChat.Data
{
    /// <summary>
    /// The messages of one conversation (a channel, or the whispers with one player) in the order
    /// they arrived, for the chat panel to show again when it turns to it.
    /// </summary>
    public class MessageCache
    {
        private readonly List<ChatMessage> mMessages = new List<ChatMessage>();

        public List<ChatMessage> Messages
        {
            get { return mMessages; }
        }
    }
}
