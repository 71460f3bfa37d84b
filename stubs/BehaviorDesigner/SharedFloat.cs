// Stand-in for Behavior Designer (BehaviorDesigner.Runtime): a shared float; a float converts to one.
namespace BehaviorDesigner.Runtime
{
    public class SharedFloat : SharedVariable<float>
    {
        public static implicit operator SharedFloat(float value)
        {
            return new SharedFloat { Value = value };
        }
    }
}
