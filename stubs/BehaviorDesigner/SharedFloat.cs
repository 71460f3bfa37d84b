// Stand-in for Behavior Designer (BehaviorDesigner.Runtime): a shared float.
namespace BehaviorDesigner.Runtime
{
    public class SharedFloat : SharedVariable<float>
    {
    }
}
