using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// The game's music, one mode at a time, set by the screen that takes over (lobby, matchmaking,
    /// match found, combat, the battle's result).
    /// </summary>
    public class FMODAudioSystem : MonoBehaviour
    {
        public enum eMusicMode
        {
            MAIN_WITHOUT_JINGLE,
            MATCHMAKING,
            MATCH_FOUND,
            COMBAT,
            VICTORY,
            DEFEAT
        }

        public eMusicMode musicMode { get; private set; }

        public void SetMusicMode(eMusicMode mode)
        {
            musicMode = mode;
            Debug.Log("[FMODAudioSystem] music: " + mode);
        }
    }
}
