using System;
using System.Collections.Generic;
using Zaltanix.Kernel;

namespace Zaltanix.Messaging
{
    /// <summary>
    /// Delivers an event to the handlers subscribed to its type on this bus, then to the global
    /// subscribers of its type, in the order they subscribed.
    /// </summary>
    public class MessageBus : IMessageBusGlobalSubscriber
    {
        private static readonly Dictionary<Type, List<Action<IMessageBusEvent>>> _globalHandlers = new Dictionary<Type, List<Action<IMessageBusEvent>>>();

        private readonly Dictionary<Type, List<Action<IMessageBusEvent>>> _handlers = new Dictionary<Type, List<Action<IMessageBusEvent>>>();

        public void Subscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent
        {
            Add(_handlers, typeof(T), handler);
        }

        public void SubscribeToGlobalBus<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent
        {
            Add(_globalHandlers, typeof(T), handler);
        }

        /// <summary>
        /// Removes the handler from this bus and from the global subscribers.
        /// </summary>
        public void UnSubscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent
        {
            Remove(_handlers, typeof(T), handler);
            Remove(_globalHandlers, typeof(T), handler);
        }

        public void Notify<T>(T busEvent) where T : IMessageBusEvent
        {
            Type eventType = busEvent.GetType();
            // Copies, so a handler may subscribe or unsubscribe while the event is delivered.
            foreach (var handler in Copy(_handlers, eventType))
            {
                handler(busEvent);
            }
            foreach (var handler in Copy(_globalHandlers, eventType))
            {
                handler(busEvent);
            }
        }

        private static void Add(Dictionary<Type, List<Action<IMessageBusEvent>>> handlers, Type eventType, Action<IMessageBusEvent> handler)
        {
            List<Action<IMessageBusEvent>> list;
            if (!handlers.TryGetValue(eventType, out list))
            {
                list = new List<Action<IMessageBusEvent>>();
                handlers[eventType] = list;
            }
            list.Add(handler);
        }

        private static void Remove(Dictionary<Type, List<Action<IMessageBusEvent>>> handlers, Type eventType, Action<IMessageBusEvent> handler)
        {
            List<Action<IMessageBusEvent>> list;
            if (handlers.TryGetValue(eventType, out list))
            {
                list.Remove(handler);
            }
        }

        private static Action<IMessageBusEvent>[] Copy(Dictionary<Type, List<Action<IMessageBusEvent>>> handlers, Type eventType)
        {
            List<Action<IMessageBusEvent>> list;
            return handlers.TryGetValue(eventType, out list) ? list.ToArray() : new Action<IMessageBusEvent>[0];
        }
    }
}
