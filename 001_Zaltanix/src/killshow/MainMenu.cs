/*
 * Drives the lobby's main screen through three animation hooks. OnInAnimationStart sets the chat
 * status from the party size, selects the battle button in the side bar, puts the top bar in
 * profile mode and shows the content widgets. When automatic nicks are enabled and the tutorial is
 * off, it also swaps a "guest" nick for a random one. OnOutAnimationStart deselects the button and
 * stops the play section, and OnOutAnimationFinish hides the widgets once the transition has
 * ended.
 */
using UnityEngine;

using Zenject;

namespace zaltanix.killshow
{
    public class MainMenu : KillShowBasicMenu
    {
        public PlaySectionWidget playSectionWidget;
        public PromoGalleryWidget promoGalleryWidget;
        public VictoryBoxWidget victoryBoxWidget;
        public ChallengesWidget challengesWidget;
        public FreeBoxWidget freeBoxWidget;
        public BoxInventoryWidget boxInventoryWidget;
        public ChatPreviewWidget chatPreviewWidget;

        [Inject]
        private coreserver.controllers.ICallUserController _callUserController;

        [Inject]
        private corebase.user.UserController _userController;

        [Inject]
        private LobbySettings _lobbySettings;

        [Inject]
        private corebase.GameSettings _gameSettings;

        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;

        [Inject]
        private GameStaticModel _gameStaticModel;

        [Inject]
        private core.game.chat.ChatController _chatController;

        [Inject]
        private LobbySystem _lobbySystem;

        private const string KEY_IS_NEWS_SHOWN = "isNewsShown0.43";

        public void OnInAnimationStart()
        {
            // In the lobby the player is online to its friends, or in its party.
            _chatController.SetStatus((int)(_lobbySystem.model.partyPlayers.Count == 0 ? core.game.chat.ChatController.ChatStatus.CONNECTED : core.game.chat.ChatController.ChatStatus.IN_PARTY));

            // The bars are looked up through the menu provider on each call rather than kept in
            // fields, and OnOutAnimationStart fetches the side bar again to undo this selection.
            SideWidgetBar sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
            sideWidgetBar.SelectButton(SideWidgetBar.eButtonType.BATTLE);
            sideWidgetBar.Show();

            TopWidgetBar topWidgetBar = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
            topWidgetBar.SetProfileMode();

            playSectionWidget.Show();
            promoGalleryWidget.Show();
            challengesWidget.Show();
            freeBoxWidget.Show();
            boxInventoryWidget.Show();

            // Both conditions must hold; otherwise the nick is left as it is, whatever its value.
            if( _lobbySettings.ShouldSetNickAutomatically() && _gameSettings.TUTORIAL_DISABLED )
            {
                UnityEngine.Debug.LogError($"1 _userController.View.Model.nick: { _userController.View.Model.nick }");
                // Only the exact nick "guest" counts as unset, the same test NickPopup uses.
                if( _userController.View.Model.nick.Value == "guest" )
                {
                    // UnityEngine.Random.Range with ints excludes the upper bound, so the suffix
                    // runs from 100000 to 899999 and always has six digits. For example
                    // "user482913" has ten characters, inside NickPopup's 4–12 limit.
                    string anotherNick = "user" + Random.Range( 100000, 900000 );
                    // Chat is disconnected before the server call and reconnected only in the
                    // success callback, so the chat session reopens after the nick change.
                    _chatController.Disconnect();
                    ( ( coreserver.controllers.CallUserController ) _callUserController ).ChangeNick( anotherNick,
                                                                                                     () =>
                                                                                                     {
                                                                                                         _chatController.Connect();
                                                                                                     } );

                    // The local model takes the new nick at once, without waiting for ChangeNick
                    // to answer.
                    _userController.View.Model.nick.Value = anotherNick;

                    UnityEngine.Debug.LogError($" 2_userController.View.Model.nick: { _userController.View.Model.nick }");
                }
            }

            chatPreviewWidget.SetMenuMode(ChatMessagesScroller.eChatMenuMode.Region);
            chatPreviewWidget.Show();
        }

        public void OnOutAnimationStart()
        {
            SideWidgetBar sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
            sideWidgetBar.DeselectButton(SideWidgetBar.eButtonType.BATTLE);

            chatPreviewWidget.HideMenus();

            // Stop runs at the start of the out transition, while Hide waits for
            // OnOutAnimationFinish.
            playSectionWidget.Stop();
        }

        public void OnOutAnimationFinish()
        {
            playSectionWidget.Hide();
            promoGalleryWidget.Hide();
            challengesWidget.Hide();
            freeBoxWidget.Hide();
            boxInventoryWidget.Hide();
            chatPreviewWidget.Hide();
        }
    }
}
