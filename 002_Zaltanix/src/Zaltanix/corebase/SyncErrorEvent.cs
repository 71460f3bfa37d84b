using Zaltanix.Messaging;

namespace zaltanix.corebase
{
    /// <summary>
    /// Published when the client's copy of the player's data no longer matches the server's.
    /// </summary>
    public class SyncErrorEvent : IMessageBusEvent
    {
    }
}
