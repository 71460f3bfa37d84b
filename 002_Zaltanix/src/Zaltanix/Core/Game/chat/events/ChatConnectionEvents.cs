using Zaltanix.Messaging;

namespace zaltanix.core.game.chat.events
{
    /// <summary>
    /// Raised when a channel subscription comes back, so the region channel is ready to show.
    /// </summary>
    public struct ChatConnectEvent : IMessageBusEvent
    {
    }

    /// <summary>
    /// Raised when the chat client loses its connection.
    /// </summary>
    public struct ChatDisconnectEvent : IMessageBusEvent
    {
    }
}
