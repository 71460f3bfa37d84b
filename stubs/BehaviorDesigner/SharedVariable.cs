// Stand-in for Behavior Designer (BehaviorDesigner.Runtime): a value the tasks of a tree share;
// tasks given the same instance see each other's changes.
namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable<T>
    {
        public T Value { get; set; }
    }
}
