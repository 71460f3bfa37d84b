// Stand-in for Behavior Designer (BehaviorDesigner.Runtime): a shared Vector3; a Vector3 converts to one.
using UnityEngine;
namespace BehaviorDesigner.Runtime
{
    public class SharedVector3 : SharedVariable<Vector3>
    {
        public static implicit operator SharedVector3(Vector3 value)
        {
            return new SharedVector3 { Value = value };
        }
    }
}
