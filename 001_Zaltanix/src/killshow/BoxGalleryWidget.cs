/*
 * Shows how many "chest" resources the user holds and turns on the live open button only when that
 * count is above zero. Otherwise it shows the disabled button. Clicking open buys the
 * "level_up_chest" in-game item through InGameSystem, and the _isLoading flag keeps repeat clicks
 * from sending another request. The purchase callback does one of three things: it clears the
 * flag, announces the prizes on the message bus and opens the gacha menu, or shows a localized
 * error popup. Show also resets the flag, so after a successful purchase the open button works
 * again only once Show has been called.
 */
using UnityEngine;
using Zenject;
using zaltanix.ui;
using zaltanix.inapp;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.calls.inapp;
using TMPro;

namespace zaltanix.killshow
{
	public class BoxGalleryWidget : MonoBehaviour
	{
		#region Constants
		/// <summary>
		/// Chest view name handed to the gacha menu for every chest opened from this widget.
		/// </summary>
		private const string CHEST_VIEW = "Loot_Box";		
		#endregion


		#region Inspector variables
		public TextMeshProUGUI quantityLabel;

		public BasicButton openButton;
		public BasicButton disabledOpenButton;
		#endregion


		#region Private variables
		[Inject] private UserController _userController;
		[Inject] private MenuProvider _menuProvider;
		[Inject] private GameStaticModel _gameStaticModel;
		[Inject] private InGameSystem _inGameSystem;
		[Inject] private MenuController _menuController;
		[Inject] private Zaltanix.Kernel.IMessageBusGlobalSubscriber _messageBus;

		/// <summary>
		/// Set when a purchase request starts. Results -1 and 2 clear it, and so does Show. Result
		/// 1 leaves it set.
		/// </summary>
		private bool _isLoading = false;
		#endregion


		#region Public functions
		/// <summary>
		/// Uses the same count test as Show, so the widget is offered exactly when its open button
		/// would be live.
		/// </summary>
		public bool ShouldShow()
		{
			int quantity = _userController.GetResourceAmount("chest");

			return quantity > 0;
		}

		public void Show()
		{
			gameObject.SetActive(true);

			int quantity = _userController.GetResourceAmount("chest");
			quantityLabel.text = quantity.ToString();

			// Exactly one of the two buttons is active. A count of 0 or below shows only the
			// disabled one.
			if (quantity > 0)
			{
				openButton.gameObject.SetActive(true);
				disabledOpenButton.gameObject.SetActive(false);
			}
			else
			{
				openButton.gameObject.SetActive(false);
				disabledOpenButton.gameObject.SetActive(true);
			}

			_isLoading = false;			
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
		#endregion


		#region Public callbacks
		public void OnOpenButtonClick()
		{
			// Drops clicks while a request is in flight, so a double tap buys the item once.
			if (_isLoading)
			{
				return;
			}
			_isLoading = true;
			
			// The cast requires the static entry to be an InGameStaticModel. Any other type throws
			// InvalidCastException before a request is sent.
			InGameStaticModel inGameStaticModel = (InGameStaticModel)_gameStaticModel.GetInGame("level_up_chest");
			_inGameSystem.Purchase(inGameStaticModel, "OpenGachaMenu", OnInGamePurchaseFinished);
		}
		#endregion


		#region Private functions
		private void OnInGamePurchaseFinished(CallInGame call)
		{
			// Results other than -1, 1 and 2 change nothing, so _isLoading stays set.
			switch (call.result)
			{
				case -1:
					_isLoading = false;
					break;
				case 1:
					ShowGacha(call.prizes);
					break;
				case 2:
					_isLoading = false;
					OnPurchaseError(
						Language.Get("ME_ERROR_INGAME_OPEN_GACHA_TITLE", "MESSAGES"),
						Language.Get("ME_ERROR_INGAME_OPEN_GACHA_DESC", "MESSAGES"),
						Language.Get("ME_ERROR_INGAME_OPEN_GACHA_ACCEPT", "MESSAGES")
					);
					break;
			}
		}

		private void OnPurchaseError(string title, string description, string acceptText)
		{
			LabelPopup notEnoughFunds = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
			notEnoughFunds.SetTitleText(title);
			notEnoughFunds.SetDescriptionText(description);
			notEnoughFunds.SetAcceptButtonText(acceptText);
			notEnoughFunds.SetAcceptButtonCallback(null);
			notEnoughFunds.Show();
		}

		private void ShowGacha(GachaPrizesModel[] prizes)
		{
			// Subscribers get the prizes before the gacha menu has finished loading.
			_messageBus.Notify(new EventGachaCallSuccessful(prizes));

			// The setup below runs only once the menu is available, so the prizes are applied
			// after the top and side bars are hidden.
			_menuProvider.GetMenu<OpenGachaMenu>("OpenGachaMenu", menu =>
			{
				TopWidgetBar menuTop = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
				menuTop.Hide();
				SideWidgetBar menuSide = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
				menuSide.Hide();
				
				menu.SetPreviousMenu(OpenGachaMenu.ePreviousMenu.MAIN_MENU);
				
				menu.SetChestViewName(CHEST_VIEW);
				menu.SetPrizes(prizes);
				
				menu.ShowLootBoxesOwned();
				
				_menuController.ShowMainMenu(menu, true);
			});
		}
		#endregion
	}
}
