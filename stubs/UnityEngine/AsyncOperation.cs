// Stand-in for the Unity engine (UnityEngine): AsyncOperation, an engine job that a coroutine can
// yield until it is done. The stand-in that starts the job calls Complete when it ends.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        /// <summary>Called when the operation ends; at once if it already has.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value?.Invoke(this);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove { m_Completed -= value; }
        }

        internal void Complete()
        {
            if (isDone)
            {
                return;
            }
            isDone = true;
            progress = 1f;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            handlers?.Invoke(this);
        }
    }
}
