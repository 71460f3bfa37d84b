using System;
using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// Hands a collider entering this object's trigger to whoever set the callback.
    /// </summary>
    public class PhysicsTrigger : MonoBehaviour
    {
        public Action<Collider> triggerEnterCallback;

        private void OnTriggerEnter(Collider other)
        {
            if (triggerEnterCallback != null)
            {
                triggerEnterCallback(other);
            }
        }
    }
}
