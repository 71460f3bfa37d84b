// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent and its generic forms, a list of
// listeners called in the order they were added. Listeners added or removed while the event runs
// take effect from its next Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Unity also calls the persistent listeners set in the Inspector; this stub keeps no such
        /// calls, so Invoke reaches only listeners added at run time.
        /// </summary>
        [NonSerialized]
        private readonly List<Delegate> m_Listeners = new List<Delegate>();

        protected void AddDelegate(Delegate listener)
        {
            if (listener != null)
            {
                m_Listeners.Add(listener);
            }
        }

        /// <summary>
        /// Only the last-added copy of a listener added twice is removed here, whereas Unity's
        /// RemoveListener removes every matching registration.
        /// </summary>
        protected void RemoveDelegate(Delegate listener)
        {
            int index = m_Listeners.LastIndexOf(listener);
            if (index >= 0)
            {
                m_Listeners.RemoveAt(index);
            }
        }

        protected Delegate[] Listeners
        {
            get { return m_Listeners.ToArray(); }
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void Invoke()
        {
            foreach (Delegate listener in Listeners)
            {
                ((UnityAction)listener)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate listener in Listeners)
            {
                ((UnityAction<T0>)listener)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
    }
}
