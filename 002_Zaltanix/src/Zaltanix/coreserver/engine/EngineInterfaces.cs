/*
 * Declares server-call plumbing: an engine that is started, stopped and fed calls, and a scheduler
 * queue that takes requests, yields the next call and clears.
 */
namespace zaltanix.coreserver.engine
{
    public interface IWebCallEngine
    {
        void AddNewCall(zaltanix.coreserver.calls.CallBase newCall);
        void InitEngine();
        void Stop();
    }

    public interface IWebCallScheduler
    {
        void AddRequest(zaltanix.coreserver.calls.CallBase callToEnqueue);
        zaltanix.coreserver.calls.CallBase GetNextCallToProcess();
        void Clear();
    }
}
