// Stand-in for Behavior Designer (BehaviorDesigner.Runtime.Tasks): runs its children in order;
// fails as soon as one fails, succeeds when all have succeeded.
namespace BehaviorDesigner.Runtime.Tasks
{
    public class Sequence : ParentTask
    {
        private int m_Index;

        public Sequence(params Task[] children) : base(children)
        {
        }

        public override void OnStart()
        {
            m_Index = 0;
        }

        public override TaskStatus OnUpdate()
        {
            return TickChildren(ref m_Index, TaskStatus.Failure);
        }
    }
}
