// Stand-in for the Unity engine (UnityEngine): the hand-over of work from other threads (web
// requests) to the player loop's thread, which runs it at the start of its next frame.
using System;
using System.Collections.Concurrent;

namespace UnityEngine.StandIn
{
    internal static class MainThread
    {
        private static readonly ConcurrentQueue<Action> s_Pending = new ConcurrentQueue<Action>();

        public static void Post(Action action)
        {
            s_Pending.Enqueue(action);
        }

        public static void RunPending()
        {
            while (s_Pending.TryDequeue(out Action action))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
