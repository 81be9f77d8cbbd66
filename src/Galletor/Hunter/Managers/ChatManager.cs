using System;
using System.Collections.Generic;
using UnityEngine;
using T2PChat;
using T2PChat.Data;
using T2PChat.Data.Messages;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.Managers
{
    /// <summary>
    /// The game's chat connection: the world channel, the league channel of the player's society and
    /// the whispers, each kept in a cache for the chat panel, which is told of every new message.
    /// Channels asked for before the login is acknowledged are joined once it is, and again after
    /// every new login.
    /// </summary>
    public class ChatManager : ChatClient
    {
        private const string WORLD_CHANNEL = "world";
        private const string LEAGUE_CHANNEL = "league_";

        private static ChatManager _instance;

        private readonly MessageCache mWorldChatCache = new MessageCache();
        private readonly MessageCache mLeagueChatCache = new MessageCache();
        private readonly MessageCache mInviteChatCache = new MessageCache();
        /// <summary>
        /// Every whisper, whoever the other player is.
        /// </summary>
        private readonly MessageCache mWhisperChatCache = new MessageCache();
        private readonly Dictionary<string, MessageCache> mWhisperCaches = new Dictionary<string, MessageCache>();
        /// <summary>
        /// The ids of the players who whispered, by name, for the whispers that name only the
        /// receiver.
        /// </summary>
        private readonly Dictionary<string, string> mUserIds = new Dictionary<string, string>();
        private readonly List<string> mChannels = new List<string>();
        private string mLeagueChannel;

        public static ChatManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject host = new GameObject(typeof(ChatManager).ToString());
                    _instance = host.AddComponent<ChatManager>();
                }
                return _instance;
            }
        }

        public event Action<ChatMessage> NewMessageReceived;

        public MessageCache WorldChatCache
        {
            get { return mWorldChatCache; }
        }

        public MessageCache LeagueChatCache
        {
            get { return mLeagueChatCache; }
        }

        /// <summary>
        /// The invitations (recruiting, teams, scene copies), shown on the system channel.
        /// </summary>
        public MessageCache InviteChatCache
        {
            get { return mInviteChatCache; }
        }

        public void JoinWorldChannel()
        {
            joinChannel(WORLD_CHANNEL);
        }

        /// <summary>
        /// Another society's channel replaces the one joined before, and its messages go.
        /// </summary>
        public void JoinLeagueChannel(string societyId)
        {
            string channel = LEAGUE_CHANNEL + societyId;
            if (mLeagueChannel != channel)
            {
                if (mLeagueChannel != null)
                {
                    mChannels.Remove(mLeagueChannel);
                }
                mLeagueChannel = channel;
                mLeagueChatCache.Messages.Clear();
            }
            joinChannel(channel);
        }

        /// <summary>
        /// The whispers with the player of that id, or every whisper for a null id.
        /// </summary>
        public MessageCache GetWisperUserById(string userId)
        {
            if (userId == null)
            {
                return mWhisperChatCache;
            }
            MessageCache cache;
            if (!mWhisperCaches.TryGetValue(userId, out cache))
            {
                cache = new MessageCache();
                mWhisperCaches.Add(userId, cache);
            }
            return cache;
        }

        protected override void OnInitialize()
        {
            AddListener<LoginResponse>(onLogin);
            AddListener<JoinChannelFailedResponse>(onJoinChannelFailed);
            AddListener<ChannelMessageResponse>(onChannelMessage);
            AddListener<WhisperMessageResponse>(onWhisperMessage);
        }

        /// <summary>
        /// Runs on every Disconnect: the next player starts with no channel and no message.
        /// </summary>
        protected override void ClearCache()
        {
            mChannels.Clear();
            mLeagueChannel = null;
            mWorldChatCache.Messages.Clear();
            mLeagueChatCache.Messages.Clear();
            mInviteChatCache.Messages.Clear();
            mWhisperChatCache.Messages.Clear();
            mWhisperCaches.Clear();
            mUserIds.Clear();
        }

        private void joinChannel(string channel)
        {
            if (mChannels.Contains(channel))
            {
                return;
            }
            mChannels.Add(channel);
            if (IsLogin)
            {
                Send(new JoinChannelRequest { ChannelName = channel });
            }
        }

        private void onLogin(LoginResponse message)
        {
            foreach (string channel in mChannels)
            {
                Send(new JoinChannelRequest { ChannelName = channel });
            }
        }

        /// <summary>
        /// A channel that could not be joined is asked for again the next time.
        /// </summary>
        private void onJoinChannelFailed(JoinChannelFailedResponse message)
        {
            mChannels.Remove(message.ChannelName);
        }

        /// <summary>
        /// The league's messages name its channel as receiver; the invitations go to the system
        /// channel, the rest to the world.
        /// </summary>
        private void onChannelMessage(ChannelMessageResponse message)
        {
            ChatChannel channel;
            MessageCache cache;
            if (mLeagueChannel != null && message.ToUserName == mLeagueChannel)
            {
                channel = ChatChannel.League;
                cache = mLeagueChatCache;
            }
            else if (message.MessageType == ChatMessageType.Recruit || message.MessageType == ChatMessageType.FormTeam || message.MessageType == ChatMessageType.SenceCopyInvite)
            {
                channel = ChatChannel.System;
                cache = mInviteChatCache;
            }
            else
            {
                channel = ChatChannel.World;
                cache = mWorldChatCache;
            }
            receive(cache, new ChatMessage
            {
                Channel = channel,
                SenderId = message.FromUserId,
                SenderName = message.FromUserName,
                Content = message.Content,
                Type = message.MessageType
            });
        }

        /// <summary>
        /// A whisper is kept with the other player: the sender, or for the player's own whisper the
        /// receiver, found by name among those who whispered.
        /// </summary>
        private void onWhisperMessage(WhisperMessageResponse message)
        {
            string otherId;
            if (message.FromUserId != UserModel.Instance.Uid)
            {
                otherId = message.FromUserId;
                mUserIds[message.FromUserName] = message.FromUserId;
            }
            else
            {
                mUserIds.TryGetValue(message.ToUserName, out otherId);
            }
            ChatMessage chatMessage = new ChatMessage
            {
                Channel = ChatChannel.Whisper,
                SenderId = message.FromUserId,
                SenderName = message.FromUserName,
                Content = message.Content,
                Type = message.MessageType
            };
            if (otherId != null)
            {
                GetWisperUserById(otherId).Messages.Add(chatMessage);
            }
            receive(mWhisperChatCache, chatMessage);
        }

        private void receive(MessageCache cache, ChatMessage message)
        {
            cache.Messages.Add(message);
            if (NewMessageReceived != null)
            {
                NewMessageReceived(message);
            }
        }
    }
}
