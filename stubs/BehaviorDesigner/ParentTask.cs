// Stand-in for Behavior Designer (BehaviorDesigner.Runtime.Tasks): the base of tasks that run
// child tasks.
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract class ParentTask : Task
    {
        protected ParentTask(Task[] children)
        {
            Children = new List<Task>(children);
        }

        public List<Task> Children { get; private set; }

        internal override void Awake(BehaviorTree owner)
        {
            base.Awake(owner);
            foreach (Task child in Children)
            {
                child.Awake(owner);
            }
        }

        internal override void Abort()
        {
            foreach (Task child in Children)
            {
                child.Abort();
            }
            base.Abort();
        }

        /// <summary>
        /// Ticks the children in order from the one last left running, within one tick, until one
        /// reports Running or stopOn; returns that status, or the other one when all are done.
        /// </summary>
        internal TaskStatus TickChildren(ref int index, TaskStatus stopOn)
        {
            for (; index < Children.Count; index++)
            {
                TaskStatus status = Children[index].Tick();
                if (status == TaskStatus.Running || status == stopOn)
                {
                    return status;
                }
            }
            return stopOn == TaskStatus.Failure ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
