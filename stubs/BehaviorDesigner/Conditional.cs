// Stand-in for Behavior Designer (BehaviorDesigner.Runtime.Tasks): the base of tasks that test
// something and report Success or Failure.
namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract class Conditional : Task
    {
    }
}
