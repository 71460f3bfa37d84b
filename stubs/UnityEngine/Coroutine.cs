// Stand-in for the Unity engine (UnityEngine): YieldInstruction, the base of what a coroutine may
// yield, and Coroutine, a running IEnumerator that the player loop resumes when its wait is over.
using System;
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        // The coroutine that waits for this one to end.
        private Coroutine m_Waiter;
        // The coroutine started for an IEnumerator this one yielded: it stops with this one.
        private Coroutine m_Nested;
        private object m_Wait;
        private int m_ReadyFrame;
        private double m_ResumeTime;
        // A CustomYieldInstruction is checked once when yielded, then once a frame.
        private bool m_CustomDone;

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            PlayerLoop.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal bool WaitsForEndOfFrame
        {
            get { return m_Wait is WaitForEndOfFrame; }
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        internal void Step()
        {
            if (m_Done)
            {
                return;
            }
            object yielded;
            try
            {
                if (!m_Routine.MoveNext())
                {
                    Finish();
                    return;
                }
                yielded = m_Routine.Current;
            }
            catch (Exception e)
            {
                Debug.LogException(e, m_Owner);
                Finish();
                return;
            }
            m_Wait = yielded;
            m_ReadyFrame = Time.frameCount + 1;
            if (yielded is CustomYieldInstruction custom)
            {
                try
                {
                    m_CustomDone = !custom.keepWaiting;
                }
                catch (Exception e)
                {
                    Debug.LogException(e, m_Owner);
                    Finish();
                }
            }
            else if (yielded is WaitForSeconds seconds)
            {
                m_ResumeTime = Time.s_Time + seconds.m_Seconds;
            }
            else if (yielded is Coroutine other && !other.m_Done)
            {
                other.m_Waiter = this;
            }
            else if (yielded is IEnumerator nested)
            {
                m_Nested = Start(m_Owner, nested);
                m_Wait = m_Nested;
                if (!m_Nested.m_Done)
                {
                    m_Nested.m_Waiter = this;
                }
            }
        }

        /// <summary>Whether the wait is over (WaitForEndOfFrame waits only count at the end of the frame).</summary>
        internal bool IsReady(bool endOfFrame)
        {
            if (m_Done || endOfFrame != WaitsForEndOfFrame)
            {
                return false;
            }
            if (endOfFrame)
            {
                return true;
            }
            if (Time.frameCount < m_ReadyFrame)
            {
                return false;
            }
            switch (m_Wait)
            {
                case WaitForSeconds _:
                    return Time.s_Time >= m_ResumeTime;
                case CustomYieldInstruction custom:
                    return m_CustomDone || !custom.keepWaiting;
                case AsyncOperation operation:
                    return operation.isDone;
                case Coroutine other:
                    return other.m_Done;
                default:
                    return true;
            }
        }

        private void Finish()
        {
            m_Done = true;
            Coroutine waiter = m_Waiter;
            m_Waiter = null;
            if (waiter != null && waiter.m_Wait == this && !waiter.m_Done && PlayerLoop.CanRun(waiter))
            {
                waiter.Step();
            }
        }

        internal void Stop()
        {
            m_Done = true;
            m_Waiter = null;
            m_Nested?.Stop();
        }
    }
}
