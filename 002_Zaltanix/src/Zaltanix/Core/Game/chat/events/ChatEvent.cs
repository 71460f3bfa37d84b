/*
 * Message-bus payloads raised by ChatController with read-only properties: one carries a single
 * private command with its channel and sender, the other carries parallel sender and message
 * arrays for one channel.
 */
using zaltanix.core.game.chat;
using Zaltanix.Messaging;

namespace zaltanix.core.game.chat.events
{
    /// <summary>
    /// Raised only for private messages whose TypeValue is COMMAND; these never enter the history.
    /// </summary>
    public struct ChatCommandReceivedEvent : IMessageBusEvent
    {
        string _channelName;
        string _sender;
        IChatMessage _message;

        public ChatCommandReceivedEvent(string channelName, string sender, IChatMessage message)
        {
            _channelName = channelName;
            _sender = sender;
            _message = message;
        }

        public string ChannelName { get { return _channelName; } }
        public string Sender { get { return _sender; } }
        public IChatMessage Message { get { return _message; } }
    }

    /// <summary>
    /// Senders[i] belongs to Messages[i]; the arrays are the ones passed in, held by reference.
    /// </summary>
    public struct ChatMessageReceivedEvent : IMessageBusEvent
    {
        string _channelName;
        string[] _senders;
        IChatMessage[] _messages;

        public ChatMessageReceivedEvent(string channelName, string[] senders, IChatMessage[] messages)
        {
            _channelName = channelName;
            _senders = senders;
            _messages = messages;
        }

        public string ChannelName { get { return _channelName; } }
        public string[] Senders { get { return _senders; } }
        public IChatMessage[] Messages { get { return _messages; } }
    }

}
