/*
 * Shows a popup for one incoming party invite, with the sender's nick and avatar, a subtitle and a
 * countdown to the invite's end date measured against server time. The caller must call
 * SetPartyInviteModel before the in-animation starts, because OnInAnimationStart reads that model
 * to fill the labels and start the countdown coroutine. Accept and cancel send the answer through
 * the chat command controller and then hide the popup. On accept the sender goes into the play
 * menu's team slots, or the play menu is opened as the main menu. The out-animation clears the
 * model and stops the countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.friends;
using zaltanix.killshow.sound;
using zaltanix.ui;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using BasicMenu = zaltanix.ui.BasicMenu;

namespace zaltanix.killshow
{
    public class PartyInviteNotificationMenu : BasicMenu
    {
        public Image background;
        public Image gameModeIcon;
        public TextMeshProUGUI timeLeftLabel;
        public Image avatarIcon;
        public Text playerNameLabel;
        public TextMeshProUGUI inviteSubtitleLabel;

        [Inject]
        private ServerTimeController _serverTimeController;
        [Inject]
        private ChatCommandController _chatCommandController;
        [Inject(Id = "localplayer")]
        private UserModel _userModel;
        [Inject]
        private IAssetProvider _assetProvider;
        [Inject]
        private LobbySystem _lobbySystem;
        [Inject]
        private MenuProvider _menuProvider;

        private Coroutine _refreshTimeLeftCoroutine;

        /// <summary>
        /// Set before showing and reset to null in OnOutAnimationStart, so the click handlers and
        /// the countdown are only valid while the popup is shown.
        /// </summary>
        public PartyInviteModel partyInviteModel { get; private set; }

        public void SetPartyInviteModel(PartyInviteModel newPartyInviteModel)
        {
            partyInviteModel = newPartyInviteModel;
        }

        public void OnInAnimationStart()
        {
            SoundData.UISound("event:/Sound/UI/ui_popup_open");

            Friend friend = partyInviteModel.senderPlayerModel.friendModel;
            playerNameLabel.text = friend.Nick;

            // Only NEW_PARTY_INVITE fills the subtitle and avatar; any other command type leaves
            // whatever a previous invite put there.
            ChatCommandController.ChatCommandType commandType = partyInviteModel.commandType;
            switch (commandType)
            {
                case ChatCommandController.ChatCommandType.NEW_PARTY_INVITE:
                    OnNewPartyInvite();
                    break;
            }

            // Stopping first means a repeated show never leaves two coroutines writing the same
            // label.
            StopRefreshTimeLeftCoroutine();
            _refreshTimeLeftCoroutine = StartCoroutine(RefreshTimeLeft());
        }

        private void OnNewPartyInvite()
        {
            inviteSubtitleLabel.text = Language.Get("BU_PARTY_INVITE_SUBTITLE");

            Friend friend = partyInviteModel.senderPlayerModel.friendModel;
            avatarIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(friend.Avatar);
        }

        public void OnOutAnimationStart()
        {
            partyInviteModel = null;
            StopRefreshTimeLeftCoroutine();
            // If the next invite has already expired when shown, RefreshTimeLeft's loop never
            // runs, so this "0s" is what stays visible.
            timeLeftLabel.text = "0s";
        }

        private void StopRefreshTimeLeftCoroutine()
        {
            if (_refreshTimeLeftCoroutine != null)
            {
                StopCoroutine(_refreshTimeLeftCoroutine);
                _refreshTimeLeftCoroutine = null;
            }
        }

        public void OnAcceptButtonClick()
        {
            // Clicks that arrive after Hide are ignored, since partyInviteModel may already be
            // null by then.
            if (!isVisible)
            {
                return;
            }

            // The sender is kept in a local because the GetMenu callback may run after Hide, and
            // the out-animation clears partyInviteModel.
            PartyPlayerModel senderPlayerModel = partyInviteModel.senderPlayerModel;
            _chatCommandController.AcceptPartyInvite(senderPlayerModel);
            // If the play menu is already open, the sender is added to its team slots; otherwise
            // the side bar and popups are closed and the play menu becomes the main menu.
            _menuProvider.GetMenu<PlayMenu>("PlayMenu", menu =>
            {
                if (menu.isVisible)
                {
                    menu.AcceptInvite(senderPlayerModel);
                }
                else
                {
                    SideWidgetBar sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
                    sideWidgetBar.Hide();
                    _menuController.CloseAllPopups();
                    _menuController.ShowMainMenu(menu);
                }
            });

            Hide();
        }

        public void OnCancelButtonClick()
        {
            if (!isVisible)
            {
                return;
            }

            PartyPlayerModel partyPlayerModel = partyInviteModel.senderPlayerModel;
            _chatCommandController.RejectPartyInvite(partyPlayerModel);
            Hide();
        }

        private IEnumerator RefreshTimeLeft()
        {
            // Remaining time is recomputed from server time on each pass, not counted down
            // locally; for example, with 30s left the label is rewritten about every 0.1s until
            // the difference drops to zero or below.
            TimeSpan timeLeft = partyInviteModel.endDate.Subtract(_serverTimeController.GetServerTime());
            while (timeLeft.TotalSeconds > 0)
            {
                timeLeftLabel.text = timeLeft.ToShortReadableTime();

                // WaitForSeconds uses scaled game time, so the refresh rate follows Time.timeScale
                // while the value itself follows the server clock.
                yield return new WaitForSeconds(.1f);

                timeLeft = partyInviteModel.endDate.Subtract(_serverTimeController.GetServerTime());
            }
        }
    }
}
