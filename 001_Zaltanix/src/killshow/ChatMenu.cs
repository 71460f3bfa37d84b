/*
 * Drives a chat screen with a general channel and a friends channel, and sends, shows and selects
 * chat messages. On entry it wires the message scroller and both channel buttons, resets the
 * shared selection fields and then selects the general channel. Sent text is filtered for bad
 * words, published to the channel of the scroller's current mode, and added to the scroller when
 * publishing returns a message. Selecting a message shows a widget for its sender, from which the
 * player can add that sender as a friend or report them in a mail draft. Friend adds and removes
 * first go through the friends system; on success the chat controller is updated, friends are
 * refreshed and the widgets redraw.
 */
using System;
using zaltanix.core.game.chat;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using zaltanix.killshow.sound;
using zaltanix.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Crosstales.BWF;
using Crosstales.BWF.Model;
using TMPro;

namespace zaltanix.killshow
{
	public class ChatMenu : KillShowBasicMenu
	{
		public ChatMessagesScroller chatMessagesScroller;

		public InputField messageInputField;

		/// <summary>
		/// Index 0 becomes the general channel and index 1 the friends channel in
		/// OnInAnimationStart, so at least two buttons must be assigned.
		/// </summary>
		public ChatChannelButton[] chatChannelButtons;
		public ChatSelectPlayerWidget chatSelectPlayerWidget;
		public ChatSelectedPlayerWidget chatSelectedPlayerWidget;
		public ChatFriendListWidget chatFriendListWidget;

		public GameObject chatMessagesWidget;

		public TextMeshProUGUI soonLabel;
		
		[Inject]
		private ChatController _chatController;

		[Inject]
		private ChatMessageFactory _chatMessageFactory;

		[Inject]
		private UserController _userController;

		/// <summary>
		/// Resolved by the "localplayer" binding id, like _userModel below.
		/// </summary>
		[Inject(Id="localplayer")]
		private GameDynamicModel _gameDynamicModel;

		[Inject]
		private GameStaticModel _gameStaticModel;

		[Inject]
		private ServerTimeController _serverTimeController;

		[Inject]
		private ChatSettings _chatSettings;

		[Inject(Id="localplayer")]
		private UserModel _userModel;

		[Inject]
		private FriendsSystem _friendsSystem;

		/// <summary>
		/// Given to the channel buttons; OnChatChannelButtonClick compares against
		/// GENERAL_CHANNEL_ID to choose which widgets to show.
		/// </summary>
		private const string GENERAL_CHANNEL_ID = "GENERAL";
		private const string FRIENDS_CHANNEL_ID = "FRIENDS";

		private CharacterDynamicModel _userCharacter;

		private ChatChannelButton _selectedChatChannelButton;

		/// <summary>
		/// The selected message and its cell, kept together so a second click on the same message
		/// can toggle it off.
		/// </summary>
		private ChatMessage _selectedChatMessage;
		private ChatMessageCellView _selectedChatMessageCellView;
		/// <summary>
		/// Static, so every instance uses the same mask when replacing bad words.
		/// </summary>
		public static ManagerMask badwordMask = ManagerMask.BadWord;

		public void OnInAnimationStart()
		{
			TopWidgetBar topModel = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
			topModel.SetBackButtonMode(this, Language.Get("BU_PLAY_MENU_TITLE", "BUILDER"));
			
			InitFriends();

			SoundData.UISound ("event:/Sound/UI/ui_popup_open");

			chatMessagesScroller.SetClickCallback(OnChatMessageCellView);
			chatMessagesScroller.Show();

			_userCharacter = (CharacterDynamicModel)_gameDynamicModel.GetMainCharacter();

			// Caps typed input at the configured maximum message length.
			messageInputField.characterLimit = _chatSettings.MaxMessageLength;
			messageInputField.text = string.Empty;

			_selectedChatMessage = null;
			_selectedChatMessageCellView = null;
			// Cleared before the channel click below; otherwise a button still stored from an
			// earlier visit would match and make the click return early without laying out the
			// widgets.
			_selectedChatChannelButton = null;

			ChatChannelButton generalChannelBtn = chatChannelButtons[0];
			generalChannelBtn.SetChannelId(GENERAL_CHANNEL_ID);
			generalChannelBtn.SetClickCallback(OnChatChannelButtonClick);
			generalChannelBtn.Show();

			ChatChannelButton friendsChannelBtn = chatChannelButtons[1];
			friendsChannelBtn.SetChannelId(FRIENDS_CHANNEL_ID);
			friendsChannelBtn.SetClickCallback(OnChatChannelButtonClick);
			friendsChannelBtn.Show();
			// Deselected here because the click below only deselects the stored button, which is
			// null at this point.
			friendsChannelBtn.Deselect();

			OnChatChannelButtonClick(generalChannelBtn);

		}

		public void OnOutAnimationFinish()
		{
			SoundData.UISound ("event:/Sound/UI/ui_popup_close");

			chatMessagesScroller.Hide();
			chatSelectPlayerWidget.Hide();
			chatSelectedPlayerWidget.Hide();
			chatFriendListWidget.Hide();
		}

		public void OnSendMessageButtonClick()
		{
			OnMessageInputEditionFinished(messageInputField.text);
		}

		public void OnMessageInputEditionFinished(string text)
		{
			if(string.IsNullOrEmpty(text))
			{
				return;
			}

			// Skips sending while the event system is still changing selection; the text stays in
			// the field in that case.
			if (EventSystem.current.alreadySelecting)
			{
				return;
			}

			// The field is cleared before publishing, so the typed text is gone even if
			// PublishMessage returns null.
			messageInputField.text = string.Empty;

			string messageText = BWFManager.ReplaceAll(text, badwordMask);
			// The channel comes from the scroller's mode, not from the selected channel button.
			string channel = chatMessagesScroller.GetChannelForMode(chatMessagesScroller.menuMode);
			var message = (ChatMessage)_chatController.PublishMessage(messageText, channel);
			if(message != null)
			{
				// Only a message returned by the controller is added, which shows the sent message
				// locally.
				chatMessagesScroller.AddMessage(message);
			}
		}

		private void InitFriends()
		{
			chatFriendListWidget.SetClickCallback(OnFriendButtonClick);
			chatFriendListWidget.SetRemoveClickCallback(OnRemoveFriendClick);
			// Matches this menu's canvas order so the list draws at the menu's own depth.
			chatFriendListWidget.SetSortingOrder(canvas.sortingOrder);
			chatFriendListWidget.Show();
		}

		private void OnFriendButtonClick(ChatFriendButton friendButton)
		{
			// Friend buttons only show a 3.5-second notification; the clicked button is not read.
			string title = Language.Get("BU_CHAT_FRIEND_SOON", "BUILDER");
			DoozyUI.UIManager.ShowNotification("Notification-KillShow", 3.5f, false, title);
		}

		public void OnRemoveFriendClick(ChatFriendButton friendButton)
		{
			// Read before the async call so both callbacks remove the same nick.
			string friendNick = friendButton.friend.Nick;

			Action onOk = () => RemoveFriend(friendNick);
			Action<int> onError = (int errorCode) =>
			{
				// A "not friends" error means the server already has no such friendship, so the
				// local removal still runs to keep both sides the same.
				if(errorCode == ErrorCodes.FriendsNotFriends)
				{
					RemoveFriend(friendNick);
				}
				else
				{
					ShowError(errorCode);
				}
			};

			_friendsSystem.DeleteFriends(new string[] { friendNick }, onOk, onError);
		}

		/// <summary>
		/// Updates the chat controller first, then refreshes friends and redraws the add-friend
		/// button and the friend list once the refresh completes.
		/// </summary>
		private void RemoveFriend(string friendNick)
		{
			_chatController.DeleteFriend(friendNick, true);

			_friendsSystem.RefreshFriends(
			(Action)(() =>
			{
				chatSelectedPlayerWidget.RefreshAddFriendButton();
				chatFriendListWidget.chatFriendScroller.Show();
			}),
			null);
		}

		public void OnChatSelectPlayerWidgetFriendInputEditionFinished()
		{
			OnFriendInputEditionFinished(chatSelectPlayerWidget.friendInputField);
		}

		public void OnChatFriendListWidgetFriendInputEditionFinished()
		{
			OnFriendInputEditionFinished(chatFriendListWidget.friendInputField);
		}

		/// <summary>
		/// Shared by both friend inputs. The text is upper-cased, so "abc" becomes "ABC", and the
		/// field is cleared even when the entry matches the player's own nick and nothing is sent.
		/// </summary>
		private void OnFriendInputEditionFinished(InputField inputField)
		{
			if (string.IsNullOrEmpty(inputField.text))
			{
				return;
			}
			var friendId = inputField.text;
			friendId = friendId.ToUpper();

			inputField.text = string.Empty;

			if(friendId == _userController.View.Model.nick.Value)
			{
				return;
			}

			AddFriend(friendId);
		}

		/// <summary>
		/// On a successful invite it switches to the friends channel, which shows the friend list.
		/// If that channel is already selected, only the friend scroller is shown again.
		/// </summary>
		private void AddFriend(string nick)
		{
			Action onOk = () =>
			{
				_chatController.AddFriend(nick, true);

				_friendsSystem.RefreshFriends(
				(Action)(() =>
				{
					chatSelectedPlayerWidget.RefreshAddFriendButton();

					ChatChannelButton friendsChannelBtn = chatChannelButtons[1];

					if(!friendsChannelBtn.isSelected)
					{
						OnChatChannelButtonClick(friendsChannelBtn);
					}
					else
					{
						chatFriendListWidget.chatFriendScroller.Show();
					}
					

				}),
				null);
			};

			Action<int> onError = (int errorCode) =>
			{
				ShowError(errorCode);
			};

			_friendsSystem.InviteFriend(nick, onOk, onError);
		}

		/// <summary>
		/// Shows a single-button info popup with no accept callback, so accepting only closes it.
		/// </summary>
		protected void ShowError(int errorCode)
		{
			LabelPopup popup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");

			popup.SetTitleText(Language.Get("ER_BOX_INFO_POPUP_TITLE", "ERRORS"));

			string desc = GetErrorText(errorCode);
			popup.SetDescriptionText(desc);

			popup.SetAcceptButtonText(Language.Get("BU_ACCEPT", "BUILDER"));
			popup.SetAcceptButtonCallback(null);

			popup.Show();
		}

		/// <summary>
		/// Maps the six known friend-invite error codes to localized texts; any other code gets the
		/// default text.
		/// </summary>
		public static string GetErrorText(int errorCode)
		{
			string text = string.Empty;

			if(errorCode == ErrorCodes.FriendsInvalidUser)
			{
				text = Language.Get("ER_FRIEND_INVITATION_FriendsInvalidUser", "ERRORS");
			}
			else if(errorCode == ErrorCodes.FriendsMaxFriendsReached)
			{
				text = Language.Get("ER_FRIEND_INVITATION_FriendsMaxFriendsReached", "ERRORS");
			}
			else if(errorCode == ErrorCodes.FriendsUserAlreadyFriend)
			{
				text = Language.Get("ER_FRIEND_INVITATION_FriendsUserAlreadyFriend", "ERRORS");
			}
			else if(errorCode == ErrorCodes.FriendsUserAlreadyPending)
			{
				text = Language.Get("ER_FRIEND_INVITATION_FriendsUserAlreadyPending", "ERRORS");
			}
			else if(errorCode == ErrorCodes.FriendsOtherMaxFriendsReached)
			{
				text = Language.Get("ER_FRIEND_INVITATION_FriendsOtherMaxFriendsReached", "ERRORS");
			}
			else if(errorCode == ErrorCodes.FriendsTodayMaxFriendsReached)
			{
				text = Language.Get("ER_FRIEND_INVITATION_FriendsTodayMaxFriendsReached", "ERRORS");
			}
			else
			{
				text = Language.Get("ER_FRIEND_INVITATION_DEFAULT", "ERRORS");
			}

			return text;
		}

		/// <summary>
		/// A click on the already selected button does nothing. The general channel shows the
		/// messages and the player search; any other id shows the friend list and the soon label
		/// and hides the messages. Any selected message is cleared.
		/// </summary>
		private void OnChatChannelButtonClick(ChatChannelButton channelButton)
		{
			if(_selectedChatChannelButton == channelButton)
			{
				return;
			}

			if(_selectedChatChannelButton != null)
			{
				_selectedChatChannelButton.Deselect();
				_selectedChatChannelButton = null;
			}

			_selectedChatChannelButton = channelButton;
			_selectedChatChannelButton.Select();

			_selectedChatMessage = null;

			if (_selectedChatChannelButton.channelId == GENERAL_CHANNEL_ID)
			{
				soonLabel.gameObject.SetActive(false);
				chatMessagesWidget.SetActive(true);

				chatMessagesScroller.Show();
				chatSelectPlayerWidget.Show();

				chatSelectedPlayerWidget.Hide();
				chatFriendListWidget.Hide();
			}
			else
			{
				chatSelectPlayerWidget.Hide();
				chatSelectedPlayerWidget.Hide();
				chatFriendListWidget.Show();
				soonLabel.gameObject.SetActive(true);

				chatMessagesScroller.Hide();
				chatMessagesWidget.SetActive(false);
			}

		}

		/// <summary>
		/// Expects a message to be selected, since it invites that message's sender.
		/// </summary>
		public void OnAddFriendButtonClick()
		{
			Debug.LogError("OnAddFriendButtonClick");

			AddFriend(_selectedChatMessage.SenderId);
		}

		public void OnReportPlayerButtonClick()
		{
			Debug.LogError("OnReportPlayerButtonClick");

			var confirmationPopup = _menuProvider.GetMenuNow<ConfirmationPopup>("ConfirmationPopup");
			confirmationPopup.SetTitleText(Language.Get("BU_REPORT_CHAT_TITLE", "BUILDER"));
			// The sender id fills the first placeholder of the localized description.
			confirmationPopup.SetDescriptionText(string.Format(Language.Get("BU_REPORT_CHAT_DESCRIPTION", "BUILDER"), _selectedChatMessage.SenderId));
			confirmationPopup.SetAcceptButtonText(Language.Get("BU_ACCEPT", "BUILDER"));
			confirmationPopup.SetAcceptButtonCallback(SendChatReport);
			confirmationPopup.SetCancelButtonText(Language.Get("BU_CANCEL", "BUILDER"));
			confirmationPopup.SetCancelButtonCallback(null);
			// With this set, the device back button confirms the report, as accepting does.
			confirmationPopup.SetAcceptAsNativeBackButton();
			confirmationPopup.Show();
		}

		/// <summary>
		/// Builds a mailto link with an escaped subject and a body listing the reporter's id and
		/// nick, platform, device, app version, and the selected message's sender and text, then
		/// has the OS open it.
		/// </summary>
		private void SendChatReport()
		{
			var emailAddress = "support+br@mail.example";
			var emailSubject = EscapeURL("Chat Report");
			var emailBody =  EscapeURL("User id: " + _userModel.Id + "\n Nick: " + _userModel.nick + "\n Platform: " + Application.platform
				+ "\n Device: " + SystemInfo.deviceModel + "\n Version: " + Application.version
				+ "\n Message Sender: " + _selectedChatMessage.SenderId
				+ "\n Message: " + _selectedChatMessage.MessageText
				+ "\n-----------------------------------------------------\n");

			Application.OpenURL("mailto:" + emailAddress + "?subject=" + emailSubject + "&body=" + emailBody);
		}

		string EscapeURL(string url)
		{
			return WWW.EscapeURL(url).Replace("+","%20");
		}

		/// <summary>
		/// Clicking the selected message's cell again deselects it and hides the sender widget. Any
		/// other cell replaces the selection, shows the sender widget for its message and hides the
		/// search and friend list widgets.
		/// </summary>
		public void OnChatMessageCellView(ChatMessageCellView cellView)
		{
			if(_selectedChatMessage == cellView.message)
			{
				_selectedChatMessageCellView.Deselect();

				chatSelectedPlayerWidget.Hide();

				_selectedChatMessageCellView = null;
				_selectedChatMessage = null;
			}
			else
			{
				if (_selectedChatMessageCellView != null)
				{
					_selectedChatMessageCellView.Deselect();
				}

				_selectedChatMessage = cellView.message;
				_selectedChatMessageCellView = cellView;
				_selectedChatMessageCellView.Select();

				chatSelectedPlayerWidget.SetChatMessage(_selectedChatMessage);
				chatSelectedPlayerWidget.Show();

				chatSelectPlayerWidget.Hide();
				chatFriendListWidget.Hide();
			}
		}
	}
}
