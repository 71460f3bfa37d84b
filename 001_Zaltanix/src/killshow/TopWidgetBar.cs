/*
 * Runs the top bar of the menus, which shows either the player's nick, level progress, elo, gold
 * and gems, a latency meter and a social button, or a titled back button for a menu.
 * OnInAnimationStart resolves shared colours once per process, starts a per-frame latency
 * coroutine and subscribes to the main character's level and experience and to the user's elo.
 * OnOutAnimationStart disposes those subscriptions and stops the coroutine, so the two calls must
 * stay paired. SetBackButtonMode and SetProfileMode swap the two layouts, and OnBackButtonClick
 * hands one back press to the registered menu.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.resources;
using Newtonsoft.Json;
using zaltanix.json;
using zaltanix.kernel;
using TMPro;
using zaltanix.corebase.user;
using System.Collections;
using Zaltanix.Core.Game.Authentication;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using zaltanix.ui;
using Zaltanix.Frameworks.Statistics;
using Photon;
using System;
using Zenject;
using System.Linq;
using Zaltanix.Kernel;
using UniRx;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix.killshow
{
    // ------------------------------------------
    public class TopWidgetBar : KillShowBasicMenu
    {
        public enum eMode
        {
            PROFILE,
            BACK_BUTTON,
        }

        public BasicButton profileButton;
        public Text nameLabel;
        public TextMeshProUGUI currentLevelLabel;
        public TextMeshProUGUI nextLevelLabel;
        public Slider levelProgressBar;
        /// <summary>
        /// GetResourceBar maps gold to index 1 and gems to index 2; the bar at index 0 is hidden
        /// whenever the top bar is shown.
        /// </summary>
        public ResourceBar[] resourceBars;
        public Image eloRankIcon;
        public TextMeshProUGUI eloLabel;
        /// <summary>
        /// Filled from index 0: UpdateLatency gives the first icons the good colour and the
        /// remaining ones the bad colour.
        /// </summary>
        public Image[] latencyIcons;
        public GameObject backButtonModeObject;
        public GameObject profileModeObject;
        public TextMeshProUGUI menuTitle;
        public BasicButton googlePlayButton;

#pragma warning disable CS0649
        [Inject]
        private GameStaticModel _gameStaticModel;

        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;

        [Inject(Id = "localplayer")]
        private UserModel _userModel;

        [Inject]
        private IAssetProvider _assetProvider;

        [Inject]
        private Zaltanix.Core.Game.Utils.ColorLibrary _colorLibrary;

        [Inject]
        private IJsonSystem jsonSystem;

        [Inject]
        private IAuthenticationSystem _authenticateSystem;
#pragma warning restore CS0649

        /// <summary>
        /// Static, so the colour lookups and the nick format are computed by the first instance
        /// shown and reused by every later instance.
        /// </summary>
        private static bool _isStaticInitialized;
        private static Color _googlePlayButtonConnectedColor;
        private static Color _googlePlayButtonDisconnectedColor;
        private static Color _goodLatencyColor;
        private static Color _badLatencyColor;
        private static Color _nickGreyDarkBackgroundColor;
        /// <summary>
        /// Takes the nick as {0} and the part after '#' as {1}, the latter wrapped in a rich-text
        /// colour tag.
        /// </summary>
        private static string _nickGreyFormat;

        /// <summary>
        /// Filled on each OnInAnimationStart and disposed and emptied on OnOutAnimationStart.
        /// </summary>
        private List<IDisposable> _subscriptions = new List<IDisposable>();
        private Coroutine      _updateLatencyCoroutine;
        /// <summary>
        /// Upper bounds of the latency bands from the configuration, read in order by UpdateLatency
        /// on every frame.
        /// </summary>
        private int[]          _latencyRanges;
        /// <summary>
        /// Menu that receives the next back press; null in profile mode and after each handled
        /// press.
        /// </summary>
        private BasicMenu _backButtonMenu;

        public eMode mode { get; private set; }
        /// <summary>
        /// Relies on _nickGreyFormat, which is set on the first OnInAnimationStart. A nick equal to
        /// "guest" or without '#' is shown as is; "abc#42" shows "abc" followed by a grey "#42".
        /// Only the first two split parts are used, so text after a second '#' is dropped.
        /// </summary>
        public void RefreshNick()
        {
            if(this._userModel.nick.Value == "guest"   ||   !this._userModel.nick.Value.Contains("#"))
            {
                nameLabel.text = this._userModel.nick.Value;
            }
            else
            {
                string[] nickAndId = this._userModel.nick.Value.Split('#');
                nameLabel.text = string.Format(_nickGreyFormat, nickAndId[0], nickAndId[1]);
            }
        }

        // ------------------------------------------
        public void SetBackButtonMode(BasicMenu newMenu, string title)
        {
            // Keeping the menu lets OnBackButtonClick forward the next press to it while the
            // back-button layout is visible.
            mode = eMode.BACK_BUTTON;
            this._backButtonMenu = newMenu;

            menuTitle.text = title;
            backButtonModeObject.SetActive(true);
            profileModeObject.SetActive(false);
        }

        public void SetProfileMode()
        {
            mode = eMode.PROFILE;
            this._backButtonMenu = null;
            backButtonModeObject.SetActive(false);
            profileModeObject.SetActive(true);
        }

        /// <summary>
        /// Returns null for any id other than gold and gems, so callers must check the result
        /// before using it.
        /// </summary>
        public ResourceBar GetResourceBar(string _resourceID)
        {
            switch (_resourceID)
            {
                case "gold":
                    return resourceBars[1];
                case "gems":
                    return resourceBars[2];
                default:
                    return null;
            }
        }

        // ------------------------------------------
        public void OnInAnimationStart()
        {
            // Runs only for the first instance to be shown, since the flag and colours are static.
            if(!_isStaticInitialized)
            {
                _isStaticInitialized        = true;
                _goodLatencyColor           = this._colorLibrary.GetAssociatedColor("latencyGood");
                _badLatencyColor            = this._colorLibrary.GetAssociatedColor("latencyBad");
                _googlePlayButtonConnectedColor = this._colorLibrary.GetAssociatedColor("googlePlayButtonConnected");
                _googlePlayButtonDisconnectedColor = this._colorLibrary.GetAssociatedColor("googlePlayButtonDisconnected");
                _nickGreyDarkBackgroundColor = this._colorLibrary.GetAssociatedColor("nickGreyDarkBackground");
                _nickGreyFormat             = "{0}<color=#" + Tools.ColorToHex(_nickGreyDarkBackgroundColor) + ">#{1}</color>";
            }

            googlePlayButton.gameObject.SetActive(true);

            ConfigurationStaticModel configuration = (ConfigurationStaticModel)this._gameStaticModel.GetConfiguration();
            // The ranges are set before the coroutine starts because UpdateLatency reads them
            // every frame, and any running coroutine is stopped first so repeated shows never
            // leave two running.
            _latencyRanges = configuration.latency_ranges;
            StopUpdateLatency();
            _updateLatencyCoroutine = StartCoroutine(UpdateLatency());

            // The bar at index 0 is hidden; only the gold and gems bars get a static model and are
            // shown.
            ResourceBar resourceBar = resourceBars[0];
            resourceBar.Hide();

            // Gold
            string resourceID = "gold";
            ResourceStaticModel resource = _gameStaticModel.GetResource(resourceID);

            resourceBar = GetResourceBar(resourceID);
            resourceBar.SetStaticModel(resource);
            resourceBar.Show();

            // Gems
            resourceID = "gems";
            resource = _gameStaticModel.GetResource(resourceID);

            resourceBar = GetResourceBar(resourceID);
            resourceBar.SetStaticModel(resource);
            resourceBar.Show();

            RefreshNick();

            // The static character is looked up by the main character's templateId; its
            // ExperienceRequired table gives the target amount for each level.
            CharacterDynamicModel characterDynamicModel = (CharacterDynamicModel)this._gameDynamicModel.GetMainCharacter();
            CharacterStaticModel characterStaticModel = (CharacterStaticModel)this._gameStaticModel.GetCharacter(characterDynamicModel.templateId);

            // Shown levels are the stored level plus one and plus two, so level 0 reads 1 and 2.
            // The target index is clamped to the table's end, so 10 entries at level 12 read entry
            // 9. Progress is current xp over that target, e.g. 250 of 1000 gives 0.25.
            IDisposable subscription = characterDynamicModel.rxLevel.Subscribe((level) =>
            {
                currentLevelLabel.text = (level + 1).ToString();
                nextLevelLabel.text = (level + 2).ToString();

                int experienceIndex = Mathf.Min(level, characterStaticModel.ExperienceRequired.Length - 1);
                int maxExperience = Mathf.FloorToInt(characterStaticModel.ExperienceRequired[experienceIndex]);

                int currentExperience = (int)characterDynamicModel.rxXp.Value;
                levelProgressBar.value = (float)currentExperience / (float)maxExperience;
            });

            this._subscriptions.Add(subscription);

            // Recomputes the bar on each experience change using the level stored at that moment,
            // so the bar also moves between level changes.
            subscription = characterDynamicModel.rxXp.Subscribe((currentExperience) =>
            {
                int level = characterDynamicModel.level;
                int experienceIndex = Mathf.Min(level, characterStaticModel.ExperienceRequired.Length - 1);
                int maxExperience = Mathf.FloorToInt(characterStaticModel.ExperienceRequired[experienceIndex]);
                levelProgressBar.value = (float)currentExperience / (float)maxExperience;
                
            });
            this._subscriptions.Add(subscription);

            subscription = _userModel.elo.Subscribe((currentElo) =>
            {
                eloLabel.text = currentElo.ToDotSeparated();
                
            });
            this._subscriptions.Add(subscription);

            // Colours the Google Play icon to match the current sign-in state.
            this.RefreshSocialStatus();
        }

        /// <summary>
        /// Also drops the back target, so a hidden bar does not forward a later back press.
        /// </summary>
        public void OnOutAnimationStart()
        {
            this.ClearSubscriptions();
            StopUpdateLatency();

            this._backButtonMenu = null;
        }

        /// <summary>
        /// Disposes every stored subscription and then empties the list, so the next
        /// OnOutAnimationStart does not dispose them again.
        /// </summary>
        private void ClearSubscriptions()
        {
            for(int i=0; i<this._subscriptions.Count; i++)
            {
                IDisposable current = this._subscriptions[i];
                current.Dispose();
            }
            _subscriptions.Clear();
        }

        /// <summary>
        /// Hides every resource bar once the exit animation ends; OnInAnimationStart shows gold and
        /// gems again.
        /// </summary>
        public void OnOutAnimationFinish()
        {
            for(int i = 0; i < resourceBars.Length; i++)
            {
                ResourceBar resourceBar = resourceBars[i];
                resourceBar.Hide();
            }
        }

        public void OnRankingButtonClick()
        {
            this._menuProvider.GetMenu<RankingMenu>("RankingMenu", (RankingMenu menu) => 
            {
                menu.Show();
            });
        }

        #region Profile
        public void OnProfileButtonClick()
        {
        }

        public void OnSettingsButtonClick()
        {
            this._menuProvider.GetMenu<SettingsPopup>("SettingsPopup", (SettingsPopup menu) =>
            {
                menu.Show();
            });
        }

        #endregion

        #region Latency
        /// <summary>
        /// Does nothing when no coroutine is running; clearing the field lets the next
        /// OnInAnimationStart start a new one.
        /// </summary>
        private void StopUpdateLatency()
        {
            if (_updateLatencyCoroutine != null)
            {
                StopCoroutine(_updateLatencyCoroutine);
                _updateLatencyCoroutine = null;
            }
        }

        /// <summary>
        /// Loops every frame until stopped. The band index is the first range the ping fits under,
        /// or the range count when it exceeds them all. Example: ranges [50, 100, 200], three icons
        /// and a ping of 120 give index 2, so one icon is good and two are bad; a ping of 40 makes
        /// all three good.
        /// </summary>
        IEnumerator UpdateLatency()
        {
            while(true)
            {
                int roundTripTime = PhotonNetwork.GetPing(); // en milisegundos

                int index = 0;
                while(index < _latencyRanges.Length)
                {
                    int range = _latencyRanges[index];
                    if(roundTripTime <= range)
                    {
                        break;
                    }
                    
                    index++;
                }

                int goodIcons = latencyIcons.Length - index;
                for(int i = 0; i < goodIcons; i++)
                {
                    Image icon = latencyIcons[i];
                    icon.color = _goodLatencyColor;
                }

                for(int i = goodIcons; i < latencyIcons.Length; i++)
                {
                    Image icon = latencyIcons[i];
                    icon.color = _badLatencyColor;
                }

                yield return null;
            }
        }
        #endregion

        /// <summary>
        /// The field is cleared before the menu is notified, so a second press does nothing until
        /// SetBackButtonMode registers a menu again, including a menu registered during this very
        /// call.
        /// </summary>
        public void OnBackButtonClick()
        {
            Debug.LogError("OnBackButtonClick");
            if(this._backButtonMenu == null)
            {
                return;
            }

            BasicMenu currentBack = _backButtonMenu;
            _backButtonMenu = null;
            currentBack.OnNativeBackButtonClick();
        }

        #region External social controls
        /// <summary>
        /// Signs in first when needed. The achievements UI then opens either straight away or from
        /// the success callback, after the icon colour is refreshed; a failed sign-in is only
        /// logged.
        /// </summary>
        public void OnGooglePlayButtonClick()
        {
            Debug.LogError("OnGooglePlayButtonClick");
            if(!this._authenticateSystem.IsAuthenticated())
            {
                this._authenticateSystem.Authenticate((string info) =>
                {
                    this.RefreshSocialStatus();
                    this.ShowBadges(info);
                }, (string x) =>
                {
                    Debug.LogError("OnGooglePlayButtonClick Authenticate fail: " + x);
                });
            }
            else
            {
                this.ShowBadges(string.Empty);
            }
        }

        /// <summary>
        /// Opens the Play Games achievements UI and, from its callback, records in PlayerPrefs
        /// whether the user is authenticated at that moment.
        /// </summary>
        private void ShowBadges(string info)
        {
            Debug.LogError("ShowBadges info: " + info);
            Debug.Log("antes de mostrar achievements. User autenticado? " + this._authenticateSystem.IsAuthenticated());
            PlayGamesPlatform.Instance.ShowAchievementsUI((UIStatus UIStatus) => 
            {
                if(this._authenticateSystem.IsAuthenticated())
                {
                    PlayerPrefsX.SetBool("HasBeenAuthenticated", true);
                }
                else
                {
                    PlayerPrefsX.SetBool("HasBeenAuthenticated", false);
                }
                Debug.Log("despues de mostrar achievements. User autenticado? " + this._authenticateSystem.IsAuthenticated());
            });
        }

        private void RefreshSocialStatus()
        {
            if(this._authenticateSystem.IsAuthenticated())
            {
                googlePlayButton.icon.color = _googlePlayButtonConnectedColor;
            }
            else
            {
                googlePlayButton.icon.color = _googlePlayButtonDisconnectedColor;
            }
        }
        #endregion
    }
}
