/*
 * Drives the play screen, which shows the player's elo, five stat widgets, the current season
 * countdown, a newbie lock and a row of team slots that mirror the lobby's party.
 * OnInAnimationStart fills all of this from injected models and subscribes to chat commands, and
 * OnOutAnimationStart unsubscribes, so party updates only reach this menu while it is shown. An
 * unlocked party host can click a slot to open the friend list. Picking a friend there sends an
 * invite and puts the friend into that slot. Incoming party commands add, refresh or clear slots,
 * and most of them then re-evaluate the leave-party and find-match buttons from the lobby model.
 */
using System;
using zaltanix.corebase.user;
using zaltanix.coreserver.friends;
using zaltanix.ui;
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.System;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Game.Warehouses;
using Zaltanix.Frameworks.Statistics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Random = UnityEngine.Random;
using String = System.String;

namespace zaltanix.killshow
{
    public class PlayMenu : KillShowBasicMenu
    {
        public TextMeshProUGUI currentEloLabel;
        public Image seasonIcon;
        public TextMeshProUGUI seasonNameLabel;
        public SeasonCountdownWidget seasonCountdownWidget;
        /// <summary>
        /// InitStatWidgets writes indexes 0 to 4, so this array needs at least five entries.
        /// </summary>
        public PlayStatWidget[] playStatWidgets;
        public ArenaInfoWidgetsScroller arenaInfoWidgetsScroller;
        /// <summary>
        /// Slot i shows lobby partyPlayers[i]; slots past the party size hold null and party
        /// members past the array length get no slot.
        /// </summary>
        public PlayTeamPlayerWidget[] playTeamPlayerWidgets;
        public BasicButton leavePartyButton;
        public BasicButton findMatchButton;
        /// <summary>
        /// Swapped with findMatchButton so that exactly one of the two is active after every
        /// refresh.
        /// </summary>
        public BasicButton disabledFindMatchButton;
        public GameObject teamWidget;
        public GameObject teamLockedWidget;
        public TextMeshProUGUI teamLockedLabel;
        public TextMeshProUGUI teamLockedMatchesLabel;

        [Inject(Id = "localplayer")]
        private UserModel _userModel;
        [Inject]
        private LobbySystem _lobbySystem;
        [Inject]
        private MatchmakingController _matchmakingController;
        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject]
        private StatisticsWarehouse _statisticsWarehouse;
        [Inject]
        private SeasonSystem _seasonSystem;
        [Inject]
        private ChatCommandController _chatCommandController;
        [Inject]
        private RealtimeNetworkController _realtimeNetworkController;

        /// <summary>
        /// Blocks a second request for the wait popup while the first GetMenu callback is still
        /// pending.
        /// </summary>
        private bool _isProcessingFindMatchButton;
        /// <summary>
        /// The slot that will receive the invited friend; set when the friend list is opened from
        /// that slot and cleared when it is closed or this menu hides.
        /// </summary>
        private PlayTeamPlayerWidget _selectedPlayTeamPlayerWidget;

        #region FSM Callbacks
        public void OnInAnimationStart()
        {
            arenaInfoWidgetsScroller.Show();
            
            TopWidgetBar topWidgetBar = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
            topWidgetBar.SetBackButtonMode(this, Language.Get("BU_PLAY_MENU_TITLE"));

            currentEloLabel.text = _userModel.elo.Value.ToDotSeparated();

            InitStatWidgets();

            Season season = (Season) _seasonSystem.GetFirstNotFinishedSeason();
            seasonCountdownWidget.SetSeason(season);
            seasonCountdownWidget.Show();

            LobbyModel lobbyModel = _lobbySystem.model;
            // Example: with 2 party players and 4 slots, slots 0 and 1 get those players and slots
            // 2 and 3 get null, which Show presumably renders as empty.
            for (int i = 0; i < playTeamPlayerWidgets.Length; i++)
            {
                PlayTeamPlayerWidget playTeamPlayerWidget = playTeamPlayerWidgets[i];
                playTeamPlayerWidget.SetIndex(i);
                playTeamPlayerWidget.SetClickCallback(OnPlayTeamPlayerWidgetClick);

                PartyPlayerModel partyPlayerModel = null;
                if (i < lobbyModel.partyPlayers.Count)
                {
                    partyPlayerModel = lobbyModel.partyPlayers[i];
                }

                playTeamPlayerWidget.SetPartyPlayerModel(partyPlayerModel);
                playTeamPlayerWidget.Show();
            }

            RefreshLeavePartyButton();
            RefreshFindMatchButton();

            // Paired with the unsubscribe in OnOutAnimationStart; commands received while the menu
            // is hidden are not handled here.
            _chatCommandController.onCommandReceived += OnChatCommandReceived;

            RefreshNewbieUI();
        }

        private void RefreshNewbieUI()
        {
            // The team row is locked until PVP_PLAYED reaches the configured newbie_games count,
            // and a missing statistic counts as 0 matches.
            ConfigurationStaticModel configStaticModel = (ConfigurationStaticModel) _gameStaticModel.GetConfiguration();
            int configNewbieGames = configStaticModel.newbie_games;

            int playedMatches = 0;
            Statistic statistic = _statisticsWarehouse.Find("PVP_PLAYED");
            if (statistic != null)
            {
                playedMatches = statistic.Data.int_value;
            }

            // Example: with newbie_games 5 and 3 matches played, the label reads "3/5" and the
            // team widget stays hidden; at 5 it unlocks.
            if (playedMatches < configNewbieGames)
            {
                teamLockedLabel.text = string.Format(Language.Get("BU_TEAM_LOCKED"), configNewbieGames.ToString());
                teamLockedMatchesLabel.text = playedMatches + "/" + configNewbieGames;
                
                teamLockedWidget.SetActive(true);
                teamWidget.SetActive(false);
            }
            else
            {
                teamLockedWidget.SetActive(false);
                teamWidget.SetActive(true);
            }
        }

        public void OnOutAnimationStart()
        {
            _selectedPlayTeamPlayerWidget = null;
            seasonCountdownWidget.Stop();
            _chatCommandController.onCommandReceived -= OnChatCommandReceived;
            FriendListMenu friendListMenu = _menuProvider.GetMenuNow<FriendListMenu>("FriendListMenu");
            if (friendListMenu != null)
            {
                friendListMenu.Hide();
            }
        }

        //It is place here to avoid visual errors.
        public void OnOutAnimationFinish()
        {
            arenaInfoWidgetsScroller.Hide();
        }

        #endregion

        #region OnClickButton
        public void OnFindMatchButtonClick()
        {
            FriendListMenu friendListMenu = _menuProvider.GetMenuNow<FriendListMenu>("FriendListMenu");
            if (friendListMenu != null)
            {
                friendListMenu.Hide();
            }

            _matchmakingController.waitMatchamakingHandler.Connect();
        }

        /// <summary>
        /// The flag is cleared inside the callback, and an already visible wait popup is not shown
        /// a second time.
        /// </summary>
        public void OnlyShowWaitMenu()
        {
            if (_isProcessingFindMatchButton)
            {
                return;
            }

            _isProcessingFindMatchButton = true;
            _menuProvider.GetMenu<MatchmakingWaitPopup>("MatchmakingWaitPopup", menu =>
            {
                _isProcessingFindMatchButton = false;
                if (menu.isVisible)
                {
                    return;
                }

                menu.Show();
            });
        }

        public void OnSeasonRewardsInfoButtonClick()
        {
            _menuProvider.GetMenu<SeasonRewardsInfoPopup>("SeasonRewardsInfoPopup", menu => menu.Show());
        }

        #endregion

        /// <summary>
        /// Only the host of an unlocked party may invite; for everyone else slot clicks do nothing.
        /// </summary>
        private void OnPlayTeamPlayerWidgetClick(PlayTeamPlayerWidget playTeamPlayerWidget)
        {
            if (_lobbySystem.model.isPartyLocked || !_lobbySystem.IsPartyHost())
            {
                return;
            }

            // A second slot click closes the list and drops the selection; an open list is
            // replaced by no new selection.
            _menuProvider.GetMenu<FriendListMenu>("FriendListMenu", menu =>
            {
                if (menu.isVisible)
                {
                    menu.Hide();
                    _selectedPlayTeamPlayerWidget = null;
                }
                else
                {
                    _selectedPlayTeamPlayerWidget = playTeamPlayerWidget;
                    menu.SetFriendSelectedCallback(OnFriendListMenuFriendSelected);
                    menu.Show();
                }
            });
        }

        /// <summary>
        /// The invited friend is shown in the selected slot right away, and find match stays
        /// disabled because the invite is still unanswered; this relies on
        /// OnPlayTeamPlayerWidgetClick having set _selectedPlayTeamPlayerWidget.
        /// </summary>
        private void OnFriendListMenuFriendSelected(ChatFriendButton chatFriendButton)
        {
            Friend friend = chatFriendButton.friend;
            PartyPlayerModel partyPlayerModel = new PartyPlayerModel(null, friend);

            _chatCommandController.SendPartyInvite(partyPlayerModel);
            _selectedPlayTeamPlayerWidget.SetPartyPlayerModel(partyPlayerModel);
            _selectedPlayTeamPlayerWidget.Show();
            findMatchButton.gameObject.SetActive(false);
            disabledFindMatchButton.gameObject.SetActive(true);
            leavePartyButton.gameObject.SetActive(true);
        }

        #region Party leave methods
        /// <summary>
        /// After sending the leave command, the slots are rebuilt from the lobby model rather than
        /// cleared one by one.
        /// </summary>
        public void OnLeavePartyButtonClick()
        {
            if (_lobbySystem.model.isPartyLocked)
            {
                return;
            }

            _chatCommandController.LeaveParty();
            RefreshPlayTeamPlayerWidgets();
            RefreshLeavePartyButton();
            RefreshFindMatchButton();
        }

        /// <summary>
        /// Command types not listed here are ignored by this menu.
        /// </summary>
        private void OnChatCommandReceived(PartyPlayerModel partyPlayerModel, ChatCommandController.ChatCommandType commandType)
        {
            switch (commandType)
            {
                case ChatCommandController.ChatCommandType.PARTY_INVITE_ACCEPT:
                    OnPartyInviteAccept(partyPlayerModel);
                    break;
                case ChatCommandController.ChatCommandType.PARTY_INVITE_REJECT:
                    OnPartyInviteReject(partyPlayerModel);
                    break;
                case ChatCommandController.ChatCommandType.PARTY_LEAVE:
                    OnPartyLeave(partyPlayerModel);
                    break;
                case ChatCommandController.ChatCommandType.PARTY_KICK_PLAYER:
                    OnKickPartyPlayer(partyPlayerModel);
                    break;
                case ChatCommandController.ChatCommandType.PARTY_ADD_INVITED_PLAYER_INFO:
                    OnAddInvitedPartyPlayerInfo(partyPlayerModel);
                    break;
                case ChatCommandController.ChatCommandType.PARTY_ADD_CONFIRMED_PLAYER_INFO:
                    OnAddConfirmedPartyPlayerInfo(partyPlayerModel);
                    break;
                case ChatCommandController.ChatCommandType.PARTY_CONFIRM_PLAYER:
                    OnConfirmPartyPlayer(partyPlayerModel);
                    break;
            }
        }

        /// <summary>
        /// Called by the invite notification when this menu is already visible, so the accepted
        /// sender appears without reopening the screen.
        /// </summary>
        public void AcceptInvite(PartyPlayerModel senderPlayerModel)
        {
            AddFriendToUI(senderPlayerModel);

            FriendListMenu friendListMenu = _menuProvider.GetMenuNow<FriendListMenu>("FriendListMenu");
            if (friendListMenu != null)
            {
                friendListMenu.Hide();
            }
        }

        /// <summary>
        /// The player goes into the first slot with no model; if every slot is taken nothing is
        /// placed, but the buttons are still updated.
        /// </summary>
        private void AddFriendToUI(PartyPlayerModel newPlayerModel)
        {
            for (int i = 0; i < playTeamPlayerWidgets.Length; i++)
            {
                PlayTeamPlayerWidget playTeamPlayerWidget = playTeamPlayerWidgets[i];
                if (playTeamPlayerWidget.partyPlayerModel == null)
                {
                    playTeamPlayerWidget.SetPartyPlayerModel(newPlayerModel);
                    playTeamPlayerWidget.Show();
                    break;
                }
            }

            RefreshLeavePartyButton();

            // Find match is forced off instead of calling RefreshFindMatchButton, since a newly
            // added player is treated as not yet confirmed.
            findMatchButton.gameObject.SetActive(false);
            disabledFindMatchButton.gameObject.SetActive(true);
        }

        private void OnPartyInviteAccept(PartyPlayerModel senderPlayerModel)
        {
            for (int i = 0; i < playTeamPlayerWidgets.Length; i++)
            {
                PlayTeamPlayerWidget playTeamPlayerWidget = playTeamPlayerWidgets[i];
                // Slots are matched with == against the model instance the command carries.
                if (playTeamPlayerWidget.partyPlayerModel == senderPlayerModel)
                {
                    playTeamPlayerWidget.Show();
                    break;
                }
            }

            RefreshLeavePartyButton();
            RefreshFindMatchButton();
        }

        private void OnPartyInviteReject(PartyPlayerModel senderPlayerModel)
        {
            RemovePartyPlayer(senderPlayerModel);
            RefreshLeavePartyButton();
            RefreshFindMatchButton();
        }

        private void OnPartyLeave(PartyPlayerModel senderPlayerModel)
        {
            LobbyModel lobbyModel = _lobbySystem.model;
            // An empty party after a leave means this player left or the party dissolved, so every
            // slot is rebuilt; otherwise only the sender's slot is cleared.
            if (lobbyModel.partyPlayers.Count == 0)
            {
                RefreshPlayTeamPlayerWidgets();
            }
            else
            {
                RemovePartyPlayer(senderPlayerModel);
            }

            RefreshLeavePartyButton();
            RefreshFindMatchButton();
        }

        /// <summary>
        /// A kick is handled exactly like a rejected invite: the slot is cleared and both buttons
        /// are refreshed.
        /// </summary>
        private void OnKickPartyPlayer(PartyPlayerModel kickedPlayerModel)
        {
            OnPartyInviteReject(kickedPlayerModel);
        }

        private void OnAddInvitedPartyPlayerInfo(PartyPlayerModel newPlayerModel)
        {
            AddFriendToUI(newPlayerModel);
        }

        private void OnAddConfirmedPartyPlayerInfo(PartyPlayerModel newPlayerModel)
        {
            AddFriendToUI(newPlayerModel);
        }

        /// <summary>
        /// Only re-shows the confirmed player's slot; the buttons are not refreshed here.
        /// </summary>
        private void OnConfirmPartyPlayer(PartyPlayerModel newPlayerModel)
        {
            for (int i = 0; i < playTeamPlayerWidgets.Length; i++)
            {
                PlayTeamPlayerWidget playTeamPlayerWidget = playTeamPlayerWidgets[i];
                if (playTeamPlayerWidget.partyPlayerModel == newPlayerModel)
                {
                    playTeamPlayerWidget.Show();
                    break;
                }
            }
        }

        /// <summary>
        /// Clears only the first slot holding this model and leaves the others in place.
        /// </summary>
        private void RemovePartyPlayer(PartyPlayerModel partyPlayerModel)
        {
            for (int i = 0; i < playTeamPlayerWidgets.Length; i++)
            {
                PlayTeamPlayerWidget playTeamPlayerWidget = playTeamPlayerWidgets[i];
                if (playTeamPlayerWidget.partyPlayerModel == partyPlayerModel)
                {
                    playTeamPlayerWidget.SetPartyPlayerModel(null);
                    playTeamPlayerWidget.Show();
                    break;
                }
            }
        }
        #endregion

        #region Find match methods
        private void RefreshLeavePartyButton()
        {
            if (_lobbySystem.model.partyPlayers.Count == 0)
            {
                leavePartyButton.gameObject.SetActive(false);
            }
            else
            {
                leavePartyButton.gameObject.SetActive(true);
            }
        }

        private void RefreshFindMatchButton()
        {
            // Matchmaking is offered only to the host, and only once every party member has
            // confirmed joining.
            if (_lobbySystem.IsPartyHost() && _lobbySystem.model.AreAllPartyJoinConfirmed())
            {
                findMatchButton.gameObject.SetActive(true);
                disabledFindMatchButton.gameObject.SetActive(false);
            }
            else
            {
                findMatchButton.gameObject.SetActive(false);
                disabledFindMatchButton.gameObject.SetActive(true);
            }
        }
        #endregion

        private void RefreshPlayTeamPlayerWidgets()
        {
            LobbyModel lobbyModel = _lobbySystem.model;
            for (int i = 0; i < playTeamPlayerWidgets.Length; i++)
            {
                PlayTeamPlayerWidget playTeamPlayerWidget = playTeamPlayerWidgets[i];

                PartyPlayerModel partyPlayerModel = null;
                if (i < lobbyModel.partyPlayers.Count)
                {
                    partyPlayerModel = lobbyModel.partyPlayers[i];
                }

                playTeamPlayerWidget.SetPartyPlayerModel(partyPlayerModel);
                playTeamPlayerWidget.Show();
            }
        }

        /// <summary>
        /// Each missing statistic shows "0", and wins and loses then stay 0 so that the win rate
        /// below falls back to "0%".
        /// </summary>
        private void InitStatWidgets()
        {
            string valueText;
            
            Statistic highestEloAchievedStatistic = _statisticsWarehouse.Find("HIGHEST_ELO_ACHIEVED");
            if(highestEloAchievedStatistic!=null) 
            {
                valueText = highestEloAchievedStatistic.Data.int_value.ToDotSeparated();
            }
            else
            {
                valueText = "0";
            }
            InitStatWidget(0, Language.Get("BU_PLAY_MENU_BEST_ELO_STAT"), valueText);
            
            Statistic pvpWinStatistic = _statisticsWarehouse.Find("PVP_WIN");
            int wins = 0;
            if(pvpWinStatistic!=null) 
            {
                wins = pvpWinStatistic.Data.int_value;
                valueText = wins.ToDotSeparated();
            }
            else
            {
                valueText = "0";
            }
            InitStatWidget(1, Language.Get("BU_PLAY_MENU_WINS_STAT"), valueText);
            
            Statistic pvpLoseStatistic = _statisticsWarehouse.Find("PVP_LOSE");
            int loses = 0;
            if(pvpLoseStatistic!=null) 
            {
                loses = pvpLoseStatistic.Data.int_value;
                valueText = loses.ToDotSeparated();
            }
            else
            {
                valueText = "0";
            }
            InitStatWidget(2, Language.Get("BU_PLAY_MENU_DEFEATS_STAT"), valueText);
            
            Statistic pvpKillStatistic = _statisticsWarehouse.Find("PVP_KILL");
            if(pvpKillStatistic!=null) 
            {
                valueText = pvpKillStatistic.Data.int_value.ToDotSeparated();
            }
            else
            {
                valueText = "0";
            }
            InitStatWidget(3, Language.Get("BU_PLAY_MENU_KILLS_STAT"), valueText);

            // The win rate uses wins and losses only; for example, 3 wins and 1 loss give 3 / 4 =
            // 0.75, times 100 = 75, formatted with "N2" plus "%", and a total of 0 skips the
            // division.
            int totalPvp = wins + loses;
            if (totalPvp > 0)
            {
                float winRate = (float) wins / (float) totalPvp;

                winRate *= 100;

                valueText = winRate.ToDotSeparated("N2") + "%";
            }
            else
            {
                valueText = "0%";
            }

            InitStatWidget(4, Language.Get("BU_PLAY_MENU_WIN_PERCENTAGE_STAT"), valueText);
        }

        /// <summary>
        /// The index must be within playStatWidgets, or the array access throws.
        /// </summary>
        private void InitStatWidget(int index, string name, string value)
        {
            PlayStatWidget playStatWidget = playStatWidgets[index];
            playStatWidget.nameLabel.text = name;
            playStatWidget.valueLabel.text = value;
        }
    }
}
