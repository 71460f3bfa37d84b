/*
 * Holds the audio settings and event paths used by the UI and gameplay. The music and sound-effect
 * toggles are stored through PlayerPrefsX and default to enabled. The string constants name FMOD
 * buses and events, and the three static helpers pick an event path and play it once through the
 * FMOD RuntimeManager.
 */
using FMODUnity;
using UnityEngine;

namespace zaltanix.killshow.sound
{
    public class SoundData
    {
        public const string KEY_IS_MUSIC_ENABLED = "IsMusicEnabled";
        public const string KEY_IS_SFX_ENABLED = "IsSfxEnabled";
        public const string MUSIC_BUS = "bus:/Music";
        public const string SFX_BUS = "bus:/Sound";


        /// <summary>
        /// Read from and written to PlayerPrefsX on every access, so the value persists between
        /// sessions; it is true when nothing has been stored.
        /// </summary>
        public static bool isMusicEnabled
        {
            get { return PlayerPrefsX.GetBool(KEY_IS_MUSIC_ENABLED, true); }
            set { PlayerPrefsX.SetBool(KEY_IS_MUSIC_ENABLED, value); }
        }
        /// <summary>
        /// Stored the same way as the music toggle, with true as the default when nothing has been
        /// stored.
        /// </summary>
        public static bool isSfxEnabled
        {
            get { return PlayerPrefsX.GetBool(KEY_IS_SFX_ENABLED, true); }
            set { PlayerPrefsX.SetBool(KEY_IS_SFX_ENABLED, value); }
        }

        // Popup Sounds
        public const string openPopup = "event:/Sound/UI/ui_popup_open";
        public const string closePopup = "event:/Sound/UI/ui_popup_close";

        //Button Sounds
        public const string click = "event:/Sound/UI/ui_click";
        public const string back = "event:/Sound/UI/ui_back";
        public const string play = "event:/Sound/UI/ui_play";

        //UI Sounds
        public const string matched = "event:/Sound/UI/ui_matched";
        public const string getSkin = "event:/Sound/UI/ui_get_skin";
        public const string levelUp = "event:/Sound/UI/ui_levelup";
        public const string getGold = "event:/Sound/UI/ui_getgold";
        public const string getGem = "event:/Sound/UI/ui_getgem";
        public const string getSkinFragment = "event:/Sound/UI/ui_getskinfrag";
        public const string arsenalEquip = "event:/Sound/UI/ui_arsenal_equip";
        public const string arsenalUpgrade = "event:/Sound/UI/ui_arsenal_upgrade";
        public const string heal = "event:/Sound/Character/General States/character_heal";
        public const string countdown = "event:/Sound/UI/ui_countdown";
        public const string deathAreaEnter = "event:/Sound/UI/ingame_bluezone_in";
        public const string deathAreaExit = "event:/Sound/UI/ingame_bluezone_out";

        //Rewards
         public const string uiRewardCharacter = "event:/Sound/UI/ui_rewards_character";
         public const string uiRewardSlots = "event:/Sound/UI/ui_rewards_slots";
         public const string uiRewardUnlock = "event:/Sound/UI/ui_rewards_unlock";
         public const string uiRewardXp = "event:/Sound/UI/ui_rewards_xp";
         public const string uiRewardChest = "event:/Sound/UI/ui_rewards_chest";
         public const string crowdKill = "event:/Sound/UI/crowd_kill";
         public const string crowdPregame = "event:/Sound/UI/ks_crowd_pregame";
         public const string victory = "event:/Sound/UI/ui_rewards_victory";
         public const string defeat = "event:/Sound/UI/ui_rewards_defeat";

        /// <summary>
        /// Plays the back event for back buttons and the click event otherwise, unless a forced
        /// event name is given, which takes precedence in both cases.
        /// </summary>
        public static void ClickSound(bool _isBackButton = false, string _forcedName = "")
        {
            var name = string.Empty;

            if (_isBackButton)
                name = string.IsNullOrEmpty(_forcedName) ? back : _forcedName;
            else
                name = string.IsNullOrEmpty(_forcedName) ? click : _forcedName;

            if (string.IsNullOrEmpty(name))
                return;

            RuntimeManager.PlayOneShot(name);
        }

        /// <summary>
        /// Plays _nameSound when it is non-empty and falls back to _defaultSound; when both are
        /// empty nothing is played.
        /// </summary>
        public static void UISound(string _defaultSound, string _nameSound = "")
        {
            var name = string.IsNullOrEmpty(_nameSound) ? _defaultSound : _nameSound;

            if (string.IsNullOrEmpty(name))
                return;

            RuntimeManager.PlayOneShot(name);
        }

        /// <summary>
        /// Chooses the event the same way as UISound but attaches it to the given GameObject, so
        /// the sound follows that object's position.
        /// </summary>
        public static void GameplaySound(GameObject go, string _defaultSound, string _nameSound = "")
        {
            var name = string.IsNullOrEmpty(_nameSound) ? _defaultSound : _nameSound;
            
            if (string.IsNullOrEmpty(name))
                return;
            
            RuntimeManager.PlayOneShotAttached(name, go);
        }
    }
}
