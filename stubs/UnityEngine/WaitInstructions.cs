// Stand-in for the Unity engine (UnityEngine): what a coroutine can wait for: seconds of game time
// or of real time, a condition, the end of the frame, or any CustomYieldInstruction.
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A wait that the player loop checks once a frame until keepWaiting is false.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double m_End = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        /// <summary>Counts from the first check, and starts over once it is over, so one instance can be yielded again.</summary>
        public override bool keepWaiting
        {
            get
            {
                if (m_End < 0)
                {
                    m_End = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup < m_End)
                {
                    return true;
                }
                m_End = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }
}
