// Stand-in for Photon Chat: the callbacks a ChatClient makes, from inside its Service().
namespace ExitGames.Client.Photon.Chat
{
    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);

        void OnChatStateChange(ChatState state);

        void OnConnected();

        void OnDisconnected();

        void OnGetMessages(string channelName, string[] senders, object[] messages);

        /// <summary>Also called on the sender, for the message it sent.</summary>
        void OnPrivateMessage(string sender, object message, string channelName);

        void OnSubscribed(string[] channels, bool[] results);

        void OnUnsubscribed(string[] channels);

        /// <summary>A friend's status: 0 when offline (or invisible).</summary>
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }
}
