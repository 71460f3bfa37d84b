// Stand-in for Behavior Designer (BehaviorDesigner.Runtime.Tasks): the base of tasks that act.
namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract class Action : Task
    {
    }
}
