/*
 * Holds no state or behaviour; the class has only an empty constructor.
 */
using UnityEngine;
using UniRx;

namespace zaltanix.killshow
{
    public class FogOfWarSystem
    {
        public FogOfWarSystem()
        {
        }
    }
}
