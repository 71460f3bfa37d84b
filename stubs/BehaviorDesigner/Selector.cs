// Stand-in for Behavior Designer (BehaviorDesigner.Runtime.Tasks): runs its children in order;
// succeeds as soon as one succeeds, fails when all have failed.
namespace BehaviorDesigner.Runtime.Tasks
{
    public class Selector : ParentTask
    {
        private int m_Index;

        public Selector(params Task[] children) : base(children)
        {
        }

        public override void OnStart()
        {
            m_Index = 0;
        }

        public override TaskStatus OnUpdate()
        {
            return TickChildren(ref m_Index, TaskStatus.Success);
        }
    }
}
