using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// How the lobby treats this build: a test build plays in the "test" lobby, apart from the
    /// players' one, and a player still called "guest" may be given a generated nick.
    /// </summary>
    [CreateAssetMenu(fileName = "LobbySettings", menuName = "Zaltanix/Lobby Settings")]
    public class LobbySettings : ScriptableObject
    {
        public bool testMode;
        public bool setNickAutomatically;

        public bool IsTestMode()
        {
            return testMode;
        }

        public bool ShouldSetNickAutomatically()
        {
            return setNickAutomatically;
        }
    }
}
