/*
 * Sink for analytics events, with one overload for each event kind: error, design and resource.
 */
namespace Zaltanix.Core.Analytics
{
    public interface IAnalyticsProvider
    {
        void SendEvent(ErrorEvent errorEvent);
        void SendEvent(DesignEvent designEvent);
        void SendEvent(ResourceEvent resourceEvent);
    }
}
