/*
 * Runs the settings popup: version label, linking a social account, a prefilled support email, and
 * music and sound toggles. Sound state lives on the FMOD "Music" and "Sound" buses, and the
 * checkboxes are redrawn from each bus's mute flag. The bus handles are fetched on show and
 * cleared on hide. Linking first authenticates if there is no user id, then asks the server about
 * the link. A missing-link error triggers an update call whose success popup restarts the game on
 * accept. Other check errors are only logged.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using DG.Tweening;
using zaltanix.corebase.user;
using zaltanix.corebase;
using FMODUnity;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using Zaltanix.Core.Game.AssetsProviders;
using TMPro;
using Zaltanix.Core.Game.Authentication;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using zaltanix.ui;
using zaltanix.kernel;

namespace zaltanix.killshow
{
    public class SettingsPopup : KillShowBasicPopup
    {
        public Image socialIcon;
        
        public TextMeshProUGUI socialDescriptionLabel;
        public BasicButton socialConnectButton;
        public BasicButton socialConnectedButton;
        public TextMeshProUGUI versionLabel;
        
        public SettingCheckbox musicCheckbox;
        public SettingCheckbox sfxCheckbox;

        [Inject]
        private GameSettings _gameSettings;
        
        [Inject(Id = "localplayer")]
        private UserModel _userModel;
        
        [Inject]
        private IAuthenticationSystem _authenticateSystem;

        [Inject]
        private CallFactory _callFactory;
        
        [Inject]
        private MenuProvider _menuProvider;
        
        [Inject]
        private RestartManager _restartManager;
        
        [Inject]
        private IAssetProvider _assetProvider;
        
        /// <summary>
        /// Valid only between OnInAnimationStart and OnOutAnimationStart.
        /// </summary>
        private FMOD.Studio.Bus _musicBus;
        private FMOD.Studio.Bus _sfxBus;

        public void OnInAnimationStart()
        {
            versionLabel.text = "v" + _gameSettings.APP_VERSION;
            
            RefreshSocialStatus();
            // The icon sprite and the description key are fixed and do not depend on the platform.
            socialIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_googleplay");
            
            socialDescriptionLabel.text = Language.Get("BU_SOCIAL_LINK_DESCRIPTION_ANDROID", "BUILDER");
            
            _musicBus = FMODUnity.RuntimeManager.GetBus("bus:/Music");
            _sfxBus = FMODUnity.RuntimeManager.GetBus("bus:/Sound");
            
            musicCheckbox.Show();
            sfxCheckbox.Show();
            // The checkboxes start from the buses' current mute state, not from a saved setting.
            RefreshSoundCheckbox(musicCheckbox, _musicBus);
            RefreshSoundCheckbox(sfxCheckbox, _sfxBus);
        }

        public void OnOutAnimationStart()
        {
            // Replaced with default handles so the popup keeps no bus between shows.
            _musicBus = new FMOD.Studio.Bus();
            _sfxBus = new FMOD.Studio.Bus();
        }

        /// <summary>
        /// Exactly one of the two buttons is visible at a time, depending on authentication.
        /// </summary>
        private void RefreshSocialStatus()
        {
            if (_authenticateSystem.IsAuthenticated())
            {
                socialConnectButton.gameObject.SetActive(false);
                socialConnectedButton.gameObject.SetActive(true);
            }
            else
            {
                socialConnectButton.gameObject.SetActive(true);
                socialConnectedButton.gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Both buttons run the same authenticate-then-link flow.
        /// </summary>
        public void OnSocialConnectedButtonClick()
        {
            OnSocialConnectButtonClick();
        }
        
        public void OnSocialConnectButtonClick()
        {
            Debug.LogError("OnSocialConnectButtonClick userId: " + _authenticateSystem.GetUserId());
            if (_authenticateSystem.GetUserId() != null)
            {
                CheckLink();
            }
            else
            {
                // The first callback runs on success: it stores a persistent flag, refreshes the
                // buttons and checks the link. Failure is only logged.
                _authenticateSystem.Authenticate(id=>
                {
                    PlayerPrefsX.SetBool("HasBeenAuthenticated", true);
                    RefreshSocialStatus();
                    CheckLink();
                }, id=>
                {
                    Debug.LogError("OnSocialConnectButtonClick Authenticate error: " + id);
                });
            }
        }

        public void CheckLink()
        {
            Debug.LogError("CheckLink userId: " + _authenticateSystem.GetUserId());
            CallCheckLink call = _callFactory.Create<CallCheckLink>();
            call.id = _authenticateSystem.GetUserId();
            // Success means the server already holds a link for this id, so only the "already
            // linked" popup appears.
            call.Call(reply=>
            {
                var popup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
                popup.SetTitleText(Language.Get("BU_ALREADY_LINKED_TITLE", "BUILDER"));
                popup.SetDescriptionText(Language.Get("BU_ALREADY_LINKED_MESSAGE", "BUILDER"));
                popup.SetAcceptButtonText(Language.Get("BU_ACCEPT", "BUILDER"));
                popup.SetAcceptButtonCallback(null);
                popup.Show();
            }, reply=>
            {
                Debug.LogError("CheckLink error: " + reply.errorCode);
                // Only the missing-link error starts a new link. Other errors end after the log.
                if (reply.errorCode == ErrorCodes.SocialNetworkLinkDoesNotExist)
                {
                    var linkCall = _callFactory.Create<CallUpdateLink>();
                    // Links the local user's id to the social id and the network name.
                    linkCall.idUser = _userModel.id_user;
                    linkCall.id = _authenticateSystem.GetUserId();
                    linkCall.socialNetwork = _authenticateSystem.SocialNetworkName;
                    linkCall.Call(linkReply=>
                    {
                        var popup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
                        popup.SetTitleText(Language.Get("BU_SUCCESS_LINKED_TITLE", "BUILDER"));
                        popup.SetDescriptionText(Language.Get("BU_SUCCESS_LINKED_MESSAGE", "BUILDER"));
                        popup.SetAcceptButtonText(Language.Get("BU_ACCEPT", "BUILDER"));
                        // Accepting the success popup restarts the game.
                        popup.SetAcceptButtonCallback(() =>
                        {
                            _restartManager.Restart();
                        });
                        popup.Show();
                    }, linkReply=>
                    {
                        var popup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
                        popup.SetTitleText(Language.Get("BU_FAIL_LINKED_TITLE", "BUILDER"));
                        // Puts the update call's error code into the localized message.
                        popup.SetDescriptionText(string.Format(Language.Get("BU_FAIL_LINKED_MESSAGE", "BUILDER"), linkCall.errorCode.ToString()));
                        popup.SetAcceptButtonText(Language.Get("BU_ACCEPT", "BUILDER"));
                        popup.SetAcceptButtonCallback(null);
                        popup.Show();
                    });
                }
            });
        }
        
        public void OnContactButtonClick()
        {
            Debug.LogError("OnContactButtonClick");
            string destinationEmail = "support+br@studio.example";
            string subject = EscapeURL("Battle Royale Ultimate Show, support");
            // The body carries the user id, nick, platform, device model and app version so
            // support can identify the account.
            string body = EscapeURL("User id: " + _userModel.Id + "\n Nick: " + _userModel.nick + "\n Platform: " + Application.platform
                                             + "\n Device: " + SystemInfo.deviceModel + "\n Version: " + Application.version + "\n-----------------------------------------------------\n");
            Application.OpenURL("mailto:" + destinationEmail + "?subject=" + subject + "&body=" + body);
        }

        private string EscapeURL (string url)
        {
            return WWW.EscapeURL(url).Replace("+","%20");
        }
        
        public void OnMusicCheckboxClick()
        {
            // The result is the bus's new mute state, so the sound flag is set to its opposite.
            bool isMute = ToggleSoundCheckbox(musicCheckbox, _musicBus);
            
            killshow.sound.SoundData.isMusicEnabled = !isMute;
        }
        
        public void OnSfxCheckboxClick()
        {
            bool isMute = ToggleSoundCheckbox(sfxCheckbox, _sfxBus);
            
            killshow.sound.SoundData.isSfxEnabled = !isMute;
        }
        
        private bool ToggleSoundCheckbox(SettingCheckbox soundCheckbox, FMOD.Studio.Bus bus)
        {
            // Reads, flips and writes the mute flag. The bus struct is a handle, so setMute acts
            // on the same FMOD bus the caller passed in.
            bus.getMute(out bool isMute);
            
            isMute = !isMute;
            
            bus.setMute(isMute);
            
            RefreshSoundCheckbox(soundCheckbox, isMute);
            
            return isMute;
        }
        
        private void RefreshSoundCheckbox(SettingCheckbox soundCheckbox, FMOD.Studio.Bus bus)
        {
            bus.getMute(out bool isMute);
            
            RefreshSoundCheckbox(soundCheckbox, isMute);
        }

        /// <summary>
        /// A selected checkbox means the bus is audible.
        /// </summary>
        private void RefreshSoundCheckbox(SettingCheckbox soundCheckbox, bool isMute)
        {
            if (isMute)
            {
                soundCheckbox.Deselect();
            }
            else
            {
                soundCheckbox.Select();
            }
        }
    }
}
