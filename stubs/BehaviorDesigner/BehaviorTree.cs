// Stand-in for Behavior Designer (BehaviorDesigner.Runtime): BehaviorTree, the script that runs a
// tree of tasks on its GameObject. The editor that builds trees is not available, so a host sets
// RootTask in code (tasks, with Sequence and Selector to combine them). EnableBehavior starts it:
// from then on the tree is ticked once a frame (or by Tick); all tasks get OnAwake before the first
// tick. When the root reports Success or Failure the tree stops, or starts over on the next tick if
// RestartWhenComplete is set.
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class BehaviorTree : MonoBehaviour
    {
        private Task m_RootTask;
        private bool m_Awoken;
        private bool m_Running;

        public Task RootTask
        {
            get { return m_RootTask; }
            set
            {
                DisableBehavior();
                m_RootTask = value;
                m_Awoken = false;
            }
        }

        public bool RestartWhenComplete { get; set; }

        /// <summary>The root's status after the last tick; Inactive before the first and once disabled.</summary>
        public TaskStatus ExecutionStatus { get; private set; }

        public void EnableBehavior()
        {
            m_Running = m_RootTask != null;
        }

        /// <summary>Stops ticking; tasks left running get OnEnd.</summary>
        public void DisableBehavior()
        {
            m_Running = false;
            if (m_RootTask != null)
            {
                m_RootTask.Abort();
            }
            ExecutionStatus = TaskStatus.Inactive;
        }

        public TaskStatus Tick()
        {
            if (!m_Running)
            {
                return ExecutionStatus;
            }
            if (!m_Awoken)
            {
                m_Awoken = true;
                m_RootTask.Awake(this);
            }
            ExecutionStatus = m_RootTask.Tick();
            if (ExecutionStatus != TaskStatus.Running && !RestartWhenComplete)
            {
                m_Running = false;
            }
            return ExecutionStatus;
        }

        private void Update()
        {
            Tick();
        }
    }
}
