// Stand-in for Behavior Designer (BehaviorDesigner.Runtime): a shared bool.
namespace BehaviorDesigner.Runtime
{
    public class SharedBool : SharedVariable<bool>
    {
    }
}
