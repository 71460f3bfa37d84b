/*
 * Handlers subscribe per event type; MessageBus hands each notified event to those subscribed to
 * its exact runtime type.
 */
using System;

namespace Zaltanix.Messaging
{
    public interface IMessageBus
    {
        void Subscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
        void UnSubscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
        void Notify<T>(T busEvent) where T : IMessageBusEvent;
    }
}
