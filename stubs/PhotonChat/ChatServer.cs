// Stand-in for Photon Chat: the chat service, in-process. Not Photon's API: every ChatClient of the
// process connects to it; clients that connect with the same app id and app version share
// channels, private messages and friends' statuses. A host or test may call Reset.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat.StandIn
{
    public static class ChatServer
    {
        private static readonly Dictionary<string, ChatApp> s_Apps = new Dictionary<string, ChatApp>();

        /// <summary>Drops every connected client (each reports Disconnected on its next Service) and forgets all channels and statuses.</summary>
        public static void Reset()
        {
            foreach (ChatApp app in s_Apps.Values)
            {
                foreach (ChatClient client in app.Clients.ToArray())
                {
                    client.Drop();
                }
            }
            s_Apps.Clear();
        }

        internal static ChatApp App(string appId, string appVersion)
        {
            string key = appId + "/" + appVersion;
            if (!s_Apps.TryGetValue(key, out ChatApp app))
            {
                app = new ChatApp();
                s_Apps[key] = app;
            }
            return app;
        }
    }

    /// <summary>One app id and version: its connected clients, channels with their history, and users' statuses.</summary>
    internal sealed class ChatApp
    {
        private const int Offline = 0;
        private const int Invisible = 1;

        internal readonly List<ChatClient> Clients = new List<ChatClient>();
        private readonly Dictionary<string, List<ChatClient>> m_Subscribers = new Dictionary<string, List<ChatClient>>();
        private readonly Dictionary<string, List<KeyValuePair<string, object>>> m_History = new Dictionary<string, List<KeyValuePair<string, object>>>();
        private readonly Dictionary<string, int> m_Status = new Dictionary<string, int>();

        public void Join(ChatClient client)
        {
            Clients.Add(client);
        }

        /// <summary>The client leaves its channels; when the user has no other client left, friends see it go offline.</summary>
        public void Leave(ChatClient client)
        {
            Clients.Remove(client);
            foreach (List<ChatClient> subscribers in m_Subscribers.Values)
            {
                subscribers.Remove(client);
            }
            if (!Clients.Exists(c => c.UserId == client.UserId) && m_Status.ContainsKey(client.UserId))
            {
                SetStatus(client.UserId, Offline);
                m_Status.Remove(client.UserId);
            }
        }

        /// <summary>The channel's last messages (all for a negative count), oldest first.</summary>
        public List<KeyValuePair<string, object>> Subscribe(ChatClient client, string channel, int historyLength)
        {
            if (!m_Subscribers.TryGetValue(channel, out List<ChatClient> subscribers))
            {
                subscribers = new List<ChatClient>();
                m_Subscribers[channel] = subscribers;
            }
            if (!subscribers.Contains(client))
            {
                subscribers.Add(client);
            }
            List<KeyValuePair<string, object>> history = HistoryOf(channel);
            int count = historyLength < 0 ? history.Count : Math.Min(historyLength, history.Count);
            return history.GetRange(history.Count - count, count);
        }

        public void Unsubscribe(ChatClient client, string channel)
        {
            if (m_Subscribers.TryGetValue(channel, out List<ChatClient> subscribers))
            {
                subscribers.Remove(client);
            }
        }

        public void Publish(string sender, string channel, object message)
        {
            HistoryOf(channel).Add(new KeyValuePair<string, object>(sender, message));
            if (m_Subscribers.TryGetValue(channel, out List<ChatClient> subscribers))
            {
                foreach (ChatClient subscriber in subscribers)
                {
                    subscriber.ReceiveChannelMessage(channel, sender, message);
                }
            }
        }

        /// <summary>Reaches every client of the target user and the sender's own client; lost if the target is not connected.</summary>
        public void SendPrivate(ChatClient sender, string target, object message)
        {
            string channel = sender.UserId + ":" + target;
            foreach (ChatClient client in Clients)
            {
                if (client.UserId == target && client != sender)
                {
                    client.ReceivePrivateMessage(sender.UserId, message, channel, sender.UserId);
                }
            }
            sender.ReceivePrivateMessage(sender.UserId, message, channel, target);
        }

        /// <summary>Clients that have the user as a friend get the status it shows: invisible shows as offline.</summary>
        public void SetStatus(string userId, int status)
        {
            m_Status[userId] = status;
            foreach (ChatClient client in Clients)
            {
                if (client.HasFriend(userId))
                {
                    client.ReceiveStatus(userId, VisibleStatus(status));
                }
            }
        }

        /// <summary>The status a connected user shows, or Offline for one not connected or that never set a status.</summary>
        public int StatusOf(string userId)
        {
            return m_Status.TryGetValue(userId, out int status) ? VisibleStatus(status) : Offline;
        }

        private static int VisibleStatus(int status)
        {
            return status == Invisible ? Offline : status;
        }

        private List<KeyValuePair<string, object>> HistoryOf(string channel)
        {
            if (!m_History.TryGetValue(channel, out List<KeyValuePair<string, object>> history))
            {
                history = new List<KeyValuePair<string, object>>();
                m_History[channel] = history;
            }
            return history;
        }
    }
}
