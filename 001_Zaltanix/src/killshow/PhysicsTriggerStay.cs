using System;
using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// Hands each collider inside this object's trigger, every physics step, to whoever set the
    /// callback.
    /// </summary>
    public class PhysicsTriggerStay : MonoBehaviour
    {
        public Action<Collider> triggerStayCallback;

        private void OnTriggerStay(Collider other)
        {
            if (triggerStayCallback != null)
            {
                triggerStayCallback(other);
            }
        }
    }
}
