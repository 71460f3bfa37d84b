using zaltanix.coreserver.calls;
using Zaltanix.Messaging;

namespace Zaltanix.Server.Engine.Events
{
    /// <summary>
    /// Notified by the call engine when it sends a call (once per try).
    /// </summary>
    public class CallStartedEvent : IMessageBusEvent
    {
        public CallBase Call { get; private set; }

        public CallStartedEvent(CallBase call)
        {
            Call = call;
        }
    }

    /// <summary>
    /// The server answered the call with result OK.
    /// </summary>
    public class CallSuccessEvent : IMessageBusEvent
    {
        public CallBase Call { get; private set; }

        public CallSuccessEvent(CallBase call)
        {
            Call = call;
        }
    }

    /// <summary>
    /// The server answered the call with an error result (its errorCode says which).
    /// </summary>
    public class CallServerErrorEvent : IMessageBusEvent
    {
        public CallBase Call { get; private set; }

        public CallServerErrorEvent(CallBase call)
        {
            Call = call;
        }
    }

    /// <summary>
    /// A send of the call got no usable answer: no connection, a timeout, an HTTP error or a reply
    /// that is not JSON. The engine tries again while the call has tries left.
    /// </summary>
    public class CallClientErrorEvent : IMessageBusEvent
    {
        public CallBase Call { get; private set; }
        public string Error { get; private set; }

        public CallClientErrorEvent(CallBase call, string error)
        {
            Call = call;
            Error = error;
        }
    }
}
