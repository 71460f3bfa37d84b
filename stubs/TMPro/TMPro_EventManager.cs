// Stand-in for TextMesh Pro (TMPro): TMPro_EventManager, the events every TextMesh Pro text
// reports to: TEXT_CHANGED_EVENT is called with the text object whose string changed.
using System;
using System.Collections.Generic;

namespace TMPro
{
    public static class TMPro_EventManager
    {
        public static readonly FastAction<UnityEngine.Object> TEXT_CHANGED_EVENT = new FastAction<UnityEngine.Object>();
    }

    /// <summary>A list of listeners called in the order they were added.</summary>
    public class FastAction<A>
    {
        private readonly List<Action<A>> m_Listeners = new List<Action<A>>();

        public void Add(Action<A> rhs)
        {
            m_Listeners.Add(rhs);
        }

        public void Remove(Action<A> rhs)
        {
            m_Listeners.Remove(rhs);
        }

        public void Call(A a)
        {
            foreach (Action<A> listener in m_Listeners.ToArray())
            {
                listener(a);
            }
        }
    }
}
