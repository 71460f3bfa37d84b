namespace Zaltanix.Core.Analytics
{
    public interface IAnalyticsProvider
    {
        void SendEvent(ErrorEvent errorEvent);
    }
}
