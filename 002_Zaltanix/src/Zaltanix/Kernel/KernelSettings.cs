using UnityEngine;

namespace zaltanix.kernel
{
    [CreateAssetMenu(fileName = "KernelSettings", menuName = "Zaltanix/Kernel Settings")]
    public class KernelSettings : ScriptableObject
    {
        /// <summary>
        /// When on, a call refused because the session moved to another device does not reach its
        /// fail callback; only OnCallAnotherDeviceError is raised.
        /// </summary>
        public bool BlockCallOnInvalidSession = true;
    }
}
