// Stand-in for Photon Chat: a channel as one client knows it, with the messages it received there
// and their senders, oldest first.
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatChannel
    {
        public readonly string Name;
        public readonly List<string> Senders = new List<string>();
        public readonly List<object> Messages = new List<object>();

        public ChatChannel(string name)
        {
            Name = name;
        }

        public bool IsPrivate { get; internal set; }

        internal void Add(string sender, object message)
        {
            Senders.Add(sender);
            Messages.Add(message);
        }
    }
}
