// Stand-in for Photon Chat: ChatClient, connected to the in-process chat service
// (ExitGames.Client.Photon.Chat.StandIn.ChatServer) that all clients of the process share. As with
// the real client, nothing reaches the listener except from inside Service(): what the service
// answers or delivers is queued and handed on by the next Service() call. A published message
// reaches every client subscribed to its channel, the sender too; a private message reaches the
// named user's clients and the sender; a user's status reaches the clients that added it as a
// friend. Subscribing with history first hands on the channel's past messages as one batch (an
// empty one when there are none).
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon.Chat.StandIn;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatClient
    {
        private readonly IChatClientListener m_Listener;
        private readonly Queue<Action> m_Inbox = new Queue<Action>();
        private readonly HashSet<string> m_Friends = new HashSet<string>();
        private ChatApp m_App;

        public readonly Dictionary<string, ChatChannel> PublicChannels = new Dictionary<string, ChatChannel>();
        public readonly Dictionary<string, ChatChannel> PrivateChannels = new Dictionary<string, ChatChannel>();

        /// <summary>
        /// The protocol argument is ignored in this stub, since every client reaches the in-process
        /// service directly, unlike Photon Chat, whose client uses it to choose the network
        /// transport.
        /// </summary>
        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            m_Listener = listener;
        }

        public ChatState State { get; private set; }

        public string UserId { get; private set; }

        public bool CanChat
        {
            get { return State == ChatState.ConnectedToFrontEnd; }
        }

        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (State != ChatState.Uninitialized && State != ChatState.Disconnected)
            {
                m_Listener.DebugReturn(DebugLevel.WARNING, "Connect: the client is already connecting or connected.");
                return false;
            }
            UserId = authValues != null && !string.IsNullOrEmpty(authValues.UserId) ? authValues.UserId : Guid.NewGuid().ToString();
            m_App = ChatServer.App(appId, appVersion);
            m_App.Join(this);
            State = ChatState.ConnectingToFrontEnd;
            Deliver(() =>
            {
                if (State == ChatState.ConnectingToFrontEnd)
                {
                    ChangeState(ChatState.ConnectedToFrontEnd);
                    m_Listener.OnConnected();
                }
            });
            return true;
        }

        /// <summary>Hands on to the listener what arrived before this call.</summary>
        public void Service()
        {
            for (int count = m_Inbox.Count; count > 0; count--)
            {
                m_Inbox.Dequeue()();
            }
        }

        public void Disconnect()
        {
            if (State != ChatState.ConnectingToFrontEnd && State != ChatState.ConnectedToFrontEnd)
            {
                return;
            }
            Drop();
        }

        public bool Subscribe(string[] channels, int messagesFromHistory)
        {
            if (!CheckCanChat("Subscribe"))
            {
                return false;
            }
            // An empty channel list goes ahead here and reports an empty subscription on the next
            // Service, and a null list throws, unlike Photon Chat, which logs a warning and
            // returns false for a null or empty list.
            var histories = new List<KeyValuePair<string, object>>[channels.Length];
            for (int i = 0; i < channels.Length; i++)
            {
                histories[i] = m_App.Subscribe(this, channels[i], messagesFromHistory);
            }
            Deliver(() =>
            {
                var results = new bool[channels.Length];
                foreach (string channel in channels)
                {
                    if (!PublicChannels.ContainsKey(channel))
                    {
                        PublicChannels[channel] = new ChatChannel(channel);
                    }
                }
                for (int i = 0; i < results.Length; i++)
                {
                    results[i] = true;
                }
                m_Listener.OnSubscribed(channels, results);
                if (messagesFromHistory == 0)
                {
                    return;
                }
                for (int i = 0; i < channels.Length; i++)
                {
                    var senders = new string[histories[i].Count];
                    var messages = new object[histories[i].Count];
                    for (int m = 0; m < senders.Length; m++)
                    {
                        senders[m] = histories[i][m].Key;
                        messages[m] = histories[i][m].Value;
                        PublicChannels[channels[i]].Add(senders[m], messages[m]);
                    }
                    m_Listener.OnGetMessages(channels[i], senders, messages);
                }
            });
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!CheckCanChat("Unsubscribe"))
            {
                return false;
            }
            foreach (string channel in channels)
            {
                m_App.Unsubscribe(this, channel);
            }
            Deliver(() =>
            {
                foreach (string channel in channels)
                {
                    PublicChannels.Remove(channel);
                }
                m_Listener.OnUnsubscribed(channels);
            });
            return true;
        }

        public bool PublishMessage(string channelName, object message)
        {
            if (!CheckCanChat("PublishMessage"))
            {
                return false;
            }
            m_App.Publish(UserId, channelName, message);
            return true;
        }

        public bool SendPrivateMessage(string target, object message)
        {
            if (!CheckCanChat("SendPrivateMessage"))
            {
                return false;
            }
            m_App.SendPrivate(this, target, message);
            return true;
        }

        /// <summary>Friends already online report their status on the next Service.</summary>
        public bool AddFriends(string[] friends)
        {
            if (!CheckCanChat("AddFriends"))
            {
                return false;
            }
            foreach (string friend in friends)
            {
                if (m_Friends.Add(friend) && m_App.StatusOf(friend) != 0)
                {
                    ReceiveStatus(friend, m_App.StatusOf(friend));
                }
            }
            return true;
        }

        public bool RemoveFriends(string[] friends)
        {
            if (!CheckCanChat("RemoveFriends"))
            {
                return false;
            }
            m_Friends.ExceptWith(friends);
            return true;
        }

        public bool SetOnlineStatus(int status)
        {
            if (!CheckCanChat("SetOnlineStatus"))
            {
                return false;
            }
            m_App.SetStatus(UserId, status);
            return true;
        }

        #region From the service

        internal bool HasFriend(string userId)
        {
            return m_Friends.Contains(userId);
        }

        /// <summary>Leaves the service now; the listener hears of it on the next Service.</summary>
        internal void Drop()
        {
            m_App.Leave(this);
            State = ChatState.Disconnecting;
            Deliver(() =>
            {
                PublicChannels.Clear();
                ChangeState(ChatState.Disconnected);
                m_Listener.OnDisconnected();
            });
        }

        internal void ReceiveChannelMessage(string channel, string sender, object message)
        {
            Deliver(() =>
            {
                if (PublicChannels.TryGetValue(channel, out ChatChannel known))
                {
                    known.Add(sender, message);
                }
                m_Listener.OnGetMessages(channel, new[] { sender }, new[] { message });
            });
        }

        /// <summary>Kept in PrivateChannels under the other user's name.</summary>
        internal void ReceivePrivateMessage(string sender, object message, string channel, string otherUser)
        {
            Deliver(() =>
            {
                if (!PrivateChannels.TryGetValue(otherUser, out ChatChannel known))
                {
                    known = new ChatChannel(channel) { IsPrivate = true };
                    PrivateChannels[otherUser] = known;
                }
                known.Add(sender, message);
                m_Listener.OnPrivateMessage(sender, message, channel);
            });
        }

        internal void ReceiveStatus(string userId, int status)
        {
            // Status updates here always say no status message came (false and null), since this
            // stub's SetOnlineStatus takes no message, unlike Photon Chat, where a status can
            // carry one.
            Deliver(() => m_Listener.OnStatusUpdate(userId, status, false, null));
        }

        #endregion

        private void Deliver(Action callback)
        {
            m_Inbox.Enqueue(callback);
        }

        private void ChangeState(ChatState state)
        {
            State = state;
            m_Listener.OnChatStateChange(state);
        }

        private bool CheckCanChat(string operation)
        {
            if (CanChat)
            {
                return true;
            }
            m_Listener.DebugReturn(DebugLevel.ERROR, operation + ": the client is not connected (state " + State + ").");
            return false;
        }
    }
}
