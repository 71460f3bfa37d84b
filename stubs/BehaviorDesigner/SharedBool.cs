// Stand-in for Behavior Designer (BehaviorDesigner.Runtime): a shared bool; a bool converts to one.
namespace BehaviorDesigner.Runtime
{
    public class SharedBool : SharedVariable<bool>
    {
        public static implicit operator SharedBool(bool value)
        {
            return new SharedBool { Value = value };
        }
    }
}
