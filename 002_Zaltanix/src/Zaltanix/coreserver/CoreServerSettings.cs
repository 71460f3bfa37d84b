using UnityEngine;

namespace zaltanix.coreserver
{
    /// <summary>
    /// Where and how the calls reach the game server, and the session the server gave at login.
    /// </summary>
    [CreateAssetMenu(fileName = "CoreServerSettings", menuName = "Zaltanix/Core Server Settings")]
    public class CoreServerSettings : ScriptableObject
    {
        /// <summary>
        /// The game server's address; a call's command is the path under it.
        /// </summary>
        public string serverUrl = "http://127.0.0.1:8085";

        /// <summary>
        /// Sends of one call before it fails with a connection error.
        /// </summary>
        public int callTries = 3;

        public float callTimeoutSeconds = 10f;

        public float retryDelaySeconds = 1f;

        /// <summary>
        /// Empty until a register or login call succeeds.
        /// </summary>
        public string session = string.Empty;

        public bool AvoidSocialLinking;
    }
}
