using System.Collections.Generic;
using zaltanix.coreserver.calls;

namespace zaltanix.coreserver.engine
{
    /// <summary>
    /// Calls wait in one queue per priority: the most urgent queue is served first, and each
    /// queue in the order its calls were added.
    /// </summary>
    public class WebCallScheduler : IWebCallScheduler
    {
        private readonly SortedDictionary<CallBase.ePriority, Queue<CallBase>> _queues =
            new SortedDictionary<CallBase.ePriority, Queue<CallBase>>(Comparer<CallBase.ePriority>.Create((a, b) => b.CompareTo(a)));

        public void AddRequest(CallBase callToEnqueue)
        {
            Queue<CallBase> queue;
            if (!_queues.TryGetValue(callToEnqueue.priority, out queue))
            {
                queue = new Queue<CallBase>();
                _queues[callToEnqueue.priority] = queue;
            }
            queue.Enqueue(callToEnqueue);
        }

        /// <summary>
        /// Takes the call out of its queue; null when none waits.
        /// </summary>
        public CallBase GetNextCallToProcess()
        {
            foreach (Queue<CallBase> queue in _queues.Values)
            {
                if (queue.Count > 0)
                {
                    return queue.Dequeue();
                }
            }
            return null;
        }

        public void Clear()
        {
            _queues.Clear();
        }
    }
}
