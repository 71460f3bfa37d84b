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

        /// <summary>
        /// The game's name, as its notifications show it.
        /// </summary>
        public string APP_NAME = string.Empty;

        public string GOOGLE_SENDER_ID = string.Empty;

        /// <summary>
        /// The game's store page, opened when the installed version is too old to play.
        /// </summary>
        public string URL_GOOGLE_PLAY = string.Empty;

        /// <summary>
        /// When on, quests that come in a server reply are not added to the quest warehouses.
        /// </summary>
        public bool DISABLE_REBUILD_WAREHOUSES_IN_QUESTS;

        /// <summary>
        /// When on, the tutorial does not run, not even for a new player.
        /// </summary>
        public bool TUTORIAL_DISABLED;
    }
}
