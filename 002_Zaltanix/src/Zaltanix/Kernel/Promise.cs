using System;

namespace Zaltanix.Kernel
{
    /// <summary>
    /// Work that will be done later: Then chains further actions onto it, Run starts it.
    /// MicroTask is the one kind.
    /// </summary>
    public interface Promise
    {
        Promise Then(Action thenAction);
        void Run();
    }
}
