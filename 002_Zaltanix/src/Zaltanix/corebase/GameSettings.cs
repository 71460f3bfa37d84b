using UnityEngine;

namespace zaltanix.corebase
{
    [CreateAssetMenu(fileName = "GameSettings", menuName = "Zaltanix/Game Settings")]
    public class GameSettings : ScriptableObject
    {
        /// <summary>
        /// Sent with every call, and kept with the push token to ask for it again after an update.
        /// </summary>
        public float APP_VERSION = 1f;

        public string GOOGLE_SENDER_ID = string.Empty;
    }
}
