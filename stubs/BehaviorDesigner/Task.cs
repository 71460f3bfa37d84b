// Stand-in for Behavior Designer (BehaviorDesigner.Runtime.Tasks): Task, a node of a behaviour
// tree. OnAwake runs once when its tree first runs; when a tick reaches a task that is not running,
// OnStart runs, then OnUpdate; OnUpdate runs on every tick that reaches it while it reports
// Running; OnEnd runs once it reports Success or Failure, or when the tree is disabled meanwhile.
namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract class Task
    {
        private bool m_Running;

        /// <summary>The tree that runs the task; its GameObject's components are the task's.</summary>
        public BehaviorTree Owner { get; private set; }

        public virtual void OnAwake()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        public virtual void OnEnd()
        {
        }

        internal virtual void Awake(BehaviorTree owner)
        {
            Owner = owner;
            OnAwake();
        }

        internal TaskStatus Tick()
        {
            if (!m_Running)
            {
                m_Running = true;
                OnStart();
            }
            TaskStatus status = OnUpdate();
            if (status != TaskStatus.Running)
            {
                m_Running = false;
                OnEnd();
            }
            return status;
        }

        internal virtual void Abort()
        {
            if (m_Running)
            {
                m_Running = false;
                OnEnd();
            }
        }
    }
}
