/*
 * Defines a handler that Zenject can initialize and dispose, and that receives call events:
 * started, succeeded, client error or server error.
 */
using Zaltanix.Server.Engine.Events;
using Zenject;

namespace Zaltanix.Server.Engine.Events
{
    public interface IWebCallEngineEventsHandler : IInitializable, System.IDisposable
    {
        void OnCallStarted(CallStartedEvent callEvent);
        void OnCallSuccess(CallSuccessEvent callEvent);
        void OnCallClientError(CallClientErrorEvent errorEvent);
        void OnCallServerError(CallServerErrorEvent errorEvent);
    }
}
