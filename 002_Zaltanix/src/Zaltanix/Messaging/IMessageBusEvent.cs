namespace Zaltanix.Messaging
{
    /// <summary>
    /// Marks a type that can be sent on a message bus.
    /// </summary>
    public interface IMessageBusEvent
    {
    }
}
