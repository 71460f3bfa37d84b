using System;
using Zaltanix.Messaging;

namespace Zaltanix.Kernel
{
    /// <summary>
    /// A message bus whose users may also listen to events notified on any bus of the game.
    /// </summary>
    public interface IMessageBusGlobalSubscriber : IMessageBus
    {
        void SubscribeToGlobalBus<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
    }
}
