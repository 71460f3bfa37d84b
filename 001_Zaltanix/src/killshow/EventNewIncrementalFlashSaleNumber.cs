/*
 * Payload-free message-bus event; receivers react to its type alone.
 */
using Zaltanix.Messaging;

namespace zaltanix.killshow
{
    public class EventNewIncrementalFlashSaleNumber : IMessageBusEvent
    {
    }
}
