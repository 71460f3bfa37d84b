/*
 * Shows one chest the player owns: its arena and box names, its illustration, the gold and tokens
 * it may give, and buttons to start the timed unlock or to pay and open it at once. The caller
 * sets the model, inventory index, lock flag and callbacks before the in-animation.
 * OnInAnimationStart then fills in the prizes and picks a display mode from the chest's opening
 * state, the server time and isLocked. While the chest is opening, a coroutine re-reads the
 * instant-open price and the time left every half second. Both button handlers share
 * _isProcessing, so only one server request runs at a time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using Zenject;
using zaltanix.coreserver.controllers;
using zaltanix.ui;
using zaltanix.corebase;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.coreserver.calls.gachas;
using zaltanix.chests;
using zaltanix.resources;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Utils;
using ColorLibrary = Zaltanix.Core.Game.Utils.ColorLibrary;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix.killshow
{
	public class BoxInfoPopup : KillShowBasicPopup 
    {
		/// <summary>
		/// Receives true after a paid instant open, and false after a timed unlock has been
		/// started.
		/// </summary>
		public delegate void OnSuccess(bool wasOpened);

		public Image illustration;
		public TextMeshProUGUI leagueNameLabel;
        public TextMeshProUGUI boxNameLabel;
        public TextMeshProUGUI timeLeftLabel;
		public GameObject timeLeftWidget;
		public GameObject openNowWidget;

        public BasicButton openNowButton;
        public BasicButton unlockButton;

        public BoxRewardWidget[] rewardWidgets;
        public BoxContentWidget[] contentWidgets;
		public BoxContentWidget[] contentHeroesWidgets;
		public GameObject contentContainer;
		public GameObject contentHeroesContainer;

		public GameObject anotherUnlockInProcessTitleObject;

		[Inject] protected ServerTimeController _serverTime;
		[Inject] protected ChestSystem _chestSystem;
		[Inject] protected MenuProvider _menuProvider;
		[Inject] protected IAssetProvider _assetProvider;
		[Inject] protected GameStaticModel _gameStaticModel;
		[Inject] protected UserController _userController;
		[Inject] protected ColorLibrary _colorLibrary;

		/// <summary>
		/// Handle of the countdown started by ShowOpeningMode, kept so StopRefreshTimeLeft can end
		/// it before the popup is reused or closed.
		/// </summary>
		protected Coroutine _refreshTimeLeftCoroutine;
        protected OnSuccess _successCallback;

		/// <summary>
		/// Set while a request from either button is pending and cleared in each success and error
		/// callback; SetChestModel also resets it when a new chest is assigned.
		/// </summary>
		protected bool _isProcessing;

		/// <summary>
		/// The chest's slot in the player's inventory, sent as a string with both instant-open
		/// requests.
		/// </summary>
		protected int _inventoryIndex;
		/// <summary>
		/// _price is written by the countdown or by the locked mode, and _resourceId by
		/// OnInAnimationStart. OnOpenNowButtonClick reads both to check the player's balance.
		/// </summary>
		protected int _price;
		protected string _resourceId;

		private static char[] _arenaSeparators = new char[] { '_' };

		public ChestModel model { get; private set; }
		/// <summary>
		/// Read only when the chest's data says it is not opening; when set, the popup offers the
		/// paid instant open instead of the timed unlock.
		/// </summary>
		public bool isLocked { get; private set; }
		public void SetIsLocked(bool newIsLocked)
        {
			isLocked = newIsLocked; 
		}

        public void SetSuccessCallback(OnSuccess successCallback)
        {
            _successCallback = successCallback;
        }

        /// <summary>
        /// Must be called before OnInAnimationStart, which reads model throughout.
        /// </summary>
        public void SetChestModel(ChestModel newModel, int newInventoryIndex)
        {
            model = newModel;
			_inventoryIndex = newInventoryIndex;
			_isProcessing = false;
        }

		public virtual void OnInAnimationStart()
		{
			// Stops any countdown left from an earlier showing, so two coroutines never write to
			// the same labels.
			StopRefreshTimeLeft();

			string arenaKey = model.data.arena;
			leagueNameLabel.text = Language.Get (arenaKey, "ARENAS");
			boxNameLabel.text = Language.Get (model.template.name, "BOXES");

			illustration.sprite = _assetProvider.ProvideResourceByName<Sprite> (model.template.icon);
			RefreshPrizes ();

			// An opening chest whose finishOpenTime is at or before the server time is already
			// done, so the popup hides at once; a later finish time starts the countdown instead.
			if (model.data.isOpening)
			{
				DateTime serverTime = _serverTime.GetServerTime ();
				if (serverTime >= model.data.finishOpenTime)
				{
					ShowFinishedOpenMode ();
				} else 
				{
					ShowOpeningMode ();
				}
			} else if (isLocked) 
			{
				ShowAnotherUnlockInProcessMode ();
			} else 
			{
				ShowUnlockMode ();
			}

			// The open-now icon shows whichever resource the chest system prices instant opens in.
			_resourceId = _chestSystem.GetOpenInstantlyPriceResource();
			ResourceStaticModel resource = _gameStaticModel.GetResource (_resourceId);
			openNowButton.icon.sprite = _assetProvider.ProvideResourceByName<Sprite> (resource.icon);
		}

		protected void RefreshPrizes()
		{
			// Gacha views are keyed as the template's gacha id, then '_', then the arena variant;
			// if that key has no view, lower variants are tried down to 0. Example: gacha x in
			// variant 3 tries x_3, x_2, x_1 and x_0, and uses the first that exists.
			ArenaStaticModel arenaStaticModel = (ArenaStaticModel)_gameStaticModel.GetArena (model.data.arena);
			int variant = arenaStaticModel.variant;
			string gachaId = model.template.gacha + "_" + variant;
			GachaViewStaticModel gachaView = _gameStaticModel.GetGachaView (gachaId);

			while (gachaView == null && variant > 0) 
			{
				variant--;
				gachaId = model.template.gacha + "_" + variant;
				gachaView = _gameStaticModel.GetGachaView (gachaId);
			}

			// If no variant has a view, the error is logged and the prize widgets keep whatever
			// they showed before.
			if (gachaView == null) 
			{
				Debug.LogError ("No gacha view defined  for " + model.template.gacha + "_" + arenaStaticModel.variant);
				return;
			}

			// Reward slot 0 always holds gold; slot 1 holds the plain token count and is hidden
			// when the view has none.
			BoxRewardWidget goldWidget = rewardWidgets [0];
			goldWidget.title.text = Language.Get ("BU_BOX_GOLD", "BUILDER");

			ResourceStaticModel goldResource = _gameStaticModel.GetResource("gold");
			goldWidget.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(goldResource.icon);
			goldWidget.icon.color = Color.white;

			// Equal bounds show a single number; otherwise the two formatted values are joined by
			// ' - '.
			if (gachaView.min_gold == gachaView.max_gold) 
			{
				goldWidget.label.text = gachaView.min_gold.ToDotSeparated("N0");
			} else 
			{
				goldWidget.label.text = gachaView.min_gold.ToDotSeparated("N0") + " - " +  gachaView.max_gold.ToDotSeparated("N0");
			}

			Sprite tokenSprite = _assetProvider.ProvideResourceByName<Sprite>("icon_tokens");

			// There are two layouts. contentHeroesContainer adds a third row (index 2) for hero
			// tokens and is shown only when the view grants some; otherwise contentContainer is
			// used.
			if (gachaView.hero_tokens > 0) 
			{
				contentHeroesContainer.SetActive (true);
				contentContainer.SetActive (false);
				BoxContentWidget heroWidget = contentHeroesWidgets [2];
				Sprite heroIcon = _assetProvider.ProvideResourceByName<Sprite>("icon_main_button_heroes");
				Color heroColor = Color.white;
				string heroText = gachaView.hero_tokens.ToDotSeparated ("N0") + " " + Language.Get ("CHARACTER_PLURAL", "CHARACTERS");
				heroWidget.Setup(heroIcon, heroColor, heroText);
			} else 
			{ 
				contentHeroesContainer.SetActive (false);
				contentContainer.SetActive (true);
			}

			if (gachaView.tokens > 0) 
			{
				BoxRewardWidget tokenWidget = rewardWidgets [1];
				tokenWidget.gameObject.SetActive (true);
				tokenWidget.title.text = Language.Get ("BU_BOX_TOKEN", "BUILDER");
				tokenWidget.icon.sprite = tokenSprite;
				tokenWidget.icon.color = Color.white;
				tokenWidget.label.text = gachaView.tokens.ToDotSeparated ("N0");
			} else 
			{
				BoxRewardWidget widget = rewardWidgets[1];
				widget.gameObject.SetActive (false);
			}

			// Index 0 is rare and index 1 is epic in both arrays. Both are filled so that either
			// layout is ready, and a zero count hides the row in both.
			if (gachaView.rare_tokens > 0) 
			{
				BoxContentWidget rareWidget = contentWidgets [0];
				Color rareColor = _colorLibrary.GetAssociatedColor("arsenalFrameRare");
				string rareText = gachaView.rare_tokens.ToDotSeparated ("N0") + " " + Language.Get ("AR_RARE_PLURAL", "ARSENAL");
				rareWidget.Setup (tokenSprite, rareColor, rareText);

				rareWidget = contentHeroesWidgets [0];
				rareWidget.Setup (tokenSprite, rareColor, rareText);
			} else 
			{
				BoxContentWidget widget = contentWidgets[0];
				widget.gameObject.SetActive (false);
				widget = contentHeroesWidgets [0];
				widget.gameObject.SetActive (false);
			}

			if (gachaView.epic_tokens > 0) 
			{
				BoxContentWidget epicWidget = contentWidgets [1];
				Color epicColor = _colorLibrary.GetAssociatedColor("arsenalFrameEpic");
				string epicText = gachaView.epic_tokens.ToDotSeparated ("N0") + " " + Language.Get ("AR_EPIC_PLURAL", "ARSENAL");
				epicWidget.Setup (tokenSprite, epicColor, epicText);

				epicWidget = contentHeroesWidgets [1];
				epicWidget.Setup (tokenSprite, epicColor, epicText);
			} else 
			{
				BoxContentWidget widget = contentWidgets[1];
				widget.gameObject.SetActive (false);
				widget = contentHeroesWidgets [1];
				widget.gameObject.SetActive (false);
			}

			// The third row of the plain layout is never used, so it is always hidden.
			contentWidgets [2].gameObject.SetActive (false);
		}

		/// <summary>
		/// Asks the chest system for the instant-open price, which also returns the time left
		/// through the out parameter, and repeats the query every half second until that time is
		/// zero or less. While the chest's status is OPENING, the PrizeBar menu is refreshed before
		/// and after each wait. When the loop ends, the labels show zero and the popup hides.
		/// </summary>
		IEnumerator RefreshTimeLeft()
		{
			TimeSpan timeSpan;
			_price = _chestSystem.GetOpenInstantlyPriceQuantity (model.data, out timeSpan);
			string openNowPrice = _price.ToDotSeparated ("N0");
			while (timeSpan.TotalSeconds > 0) 
			{
				if (model.data.status == ChestsConstants.OPENING) 
				{
					PrizeBar topWidgetBar = _menuProvider.GetMenuNow<PrizeBar>("PrizeBar");
					topWidgetBar.SetInitialData();
				}
				openNowButton.label.text =  openNowPrice;
				timeLeftLabel.text = timeSpan.ToShortReadableTime(2);

				// The labels are written before the wait, so they show values computed up to half
				// a second earlier.
				yield return new WaitForSeconds(0.5f);

				if (model.data.status == ChestsConstants.OPENING) 
				{
					PrizeBar topWidgetBar = _menuProvider.GetMenuNow<PrizeBar>("PrizeBar");
					topWidgetBar.SetInitialData();
				}
				_price = _chestSystem.GetOpenInstantlyPriceQuantity (model.data, out timeSpan);
				openNowPrice = _price.ToDotSeparated ("N0");
			}
			openNowButton.label.text =  "0";
			timeLeftLabel.text =  "0s";
			ShowFinishedOpenMode();
		}

		protected void StopRefreshTimeLeft()
		{
			if (_refreshTimeLeftCoroutine != null)
            {
				StopCoroutine(_refreshTimeLeftCoroutine);
				_refreshTimeLeftCoroutine = null;
            }
		}

        /// <summary>
        /// Clearing the callback means a request that completes after the popup has closed no
        /// longer reaches the caller's handler.
        /// </summary>
        public void OnOutAnimationFinish()
        {
            _successCallback = null;

			StopRefreshTimeLeft();
		}

		protected void ShowFinishedOpenMode()
		{
			Hide ();
		}

		/// <summary>
		/// No coroutine runs in this mode, so the price is read once and stays fixed while the
		/// popup is shown.
		/// </summary>
		protected void ShowAnotherUnlockInProcessMode()
		{
			anotherUnlockInProcessTitleObject.SetActive (true);
			timeLeftWidget.SetActive (false);
			unlockButton.gameObject.SetActive (false);
			openNowWidget.SetActive (true);
			TimeSpan endTime;
			_price = _chestSystem.GetOpenInstantlyPriceQuantity (model, out endTime);
			openNowButton.label.text = _price.ToDotSeparated ("N0");
		}

		protected void ShowOpeningMode()
		{
			anotherUnlockInProcessTitleObject.SetActive (false);
			timeLeftWidget.SetActive (true);
			unlockButton.gameObject.SetActive (false);
			openNowWidget.SetActive (true);
			_refreshTimeLeftCoroutine = StartCoroutine (RefreshTimeLeft ());
		}

		protected void ShowUnlockMode()
		{
			anotherUnlockInProcessTitleObject.SetActive (false);
			timeLeftWidget.SetActive (true);
			unlockButton.gameObject.SetActive (true);
			openNowWidget.SetActive (false);
			// The full time_to_open is shown because the timed unlock has not started yet.
			int timeToOpen = model.template.time_to_open;
			timeLeftLabel.text = timeToOpen.ToShortReadableTime ();
		}

		/// <summary>
		/// The balance is checked before the _isProcessing guard, so a player short of the resource
		/// gets the notice on every tap and no request is sent. Example: with a price of 50 and a
		/// balance of 30, the formatted quantity is shown in the required-resources notice for 3.5
		/// seconds.
		/// </summary>
		public void OnOpenNowButtonClick()
        {
			if (_userController.GetResourceAmount (_resourceId) < _price) 
			{
				string resourceText = string.Format (Language.Get (_resourceId + "_QUANTITY", "RESOURCES"), _price.ToDotSeparated ("N0"));
				string notification = string.Format (Language.Get ("BU_BOX_ERROR_RESOURCES_REQUIRED", "BUILDER"), resourceText);
				DoozyUI.UIManager.ShowNotification ("Notification-KillShow", 3.5f, false, notification );
				return;
			}

			if (_isProcessing) {
				return;
			}
			_isProcessing = true;

			// Asks for the opening menu up front with no callback; the success path asks again
			// with a callback that fills it with the prizes.
			_menuProvider.GetMenu<OpenGachaMenu>("OpenGachaMenu", null);
			string chestViewName = model.template.view;

			// A chest that is already opening is finished early through FinishOpenInstantly; any
			// other chest goes through OpenInstantly. Both branches handle results the same way.
			if (model.data.isOpening)
            {
				_chestSystem.FinishOpenInstantly(model.data.id, _inventoryIndex.ToString () ,
					delegate (GachaPrizesModel[] prizes)
					{
						_menuProvider.GetMenu<OpenGachaMenu>("OpenGachaMenu", delegate (OpenGachaMenu openGachaMenu)
						{
							_isProcessing = false;

							_successCallback?.Invoke(true);

							// Hides this popup and the top and side bars, then shows the opening
							// menu with the chest's view name and prizes, marked to return to the
							// main menu.
							Hide();
							TopWidgetBar topWidgetBar = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
							topWidgetBar.Hide();
							SideWidgetBar sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
							sideWidgetBar.Hide();
							openGachaMenu.SetPreviousMenu(OpenGachaMenu.ePreviousMenu.MAIN_MENU);
							openGachaMenu.SetChestViewName(chestViewName);
							openGachaMenu.SetPrizes(prizes);
							openGachaMenu.HideLootBoxesOwned();
							_menuController.ShowMainMenu(openGachaMenu, true);
						});

						// The tutorial callback fires as soon as the server call succeeds, without
						// waiting for the menu callback.
						if (tutorialCallback != null) {
							tutorialCallback (true);
						}
					},
					delegate(int errorCode)
					{
						_isProcessing = false;

						ShowError(errorCode);
						if (tutorialCallback != null) {
							tutorialCallback (false);
						}
					});
            } else 
			{
				_chestSystem.OpenInstantly(model.data.id, _inventoryIndex.ToString (),
					delegate (GachaPrizesModel[] prizes)
					{
						_menuProvider.GetMenu<OpenGachaMenu>("OpenGachaMenu", delegate (OpenGachaMenu openGachaMenu)
						{
							_isProcessing = false;

							_successCallback?.Invoke(true);

							Hide();
							TopWidgetBar topWidgetBar = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
							topWidgetBar.Hide();
							SideWidgetBar sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
							sideWidgetBar.Hide();
							openGachaMenu.SetPreviousMenu(OpenGachaMenu.ePreviousMenu.MAIN_MENU);
							openGachaMenu.SetChestViewName(chestViewName);
							openGachaMenu.SetPrizes(prizes);
							openGachaMenu.HideLootBoxesOwned();
							_menuController.ShowMainMenu(openGachaMenu, true);
						});

						if (tutorialCallback != null) {
							tutorialCallback (true);
						}
					},
					delegate(int errorCode)
					{
						_isProcessing = false;

						ShowError(errorCode);
						if (tutorialCallback != null) {
							tutorialCallback (false);
						}
					});
			}
        }

        /// <summary>
        /// Lets callers check whether a request started by either button is still pending.
        /// </summary>
        public bool inRequest
        {
            get { return _isProcessing; }
        }

		public System.Action<bool> tutorialCallback;
		public void SetTutorialCallback(System.Action<bool> _tutorialCallback)
		{
			tutorialCallback = _tutorialCallback;
		}

		/// <summary>
		/// Starts the timed unlock on the server. On success it reports false to the success
		/// callback, because the chest is not open yet, and closes the popup.
		/// </summary>
		public void OnUnlockButtonClick()
		{
			if (_isProcessing) {
				return;
			}
			_isProcessing = true;

			_chestSystem.StartOpen(model.data.id, () =>
			{
				_isProcessing = false;

				_successCallback?.Invoke(false);

				Hide();

				if (tutorialCallback != null) {
					tutorialCallback (true);
				}

			}, (errorCode) =>
			{
				_isProcessing = false;

				ShowError(errorCode);

				if (tutorialCallback != null) {
					tutorialCallback (false);
				}
			});
		}

		/// <summary>
		/// Fills the shared label popup with a localized title, the message for errorCode and an
		/// accept button with no callback, then shows it.
		/// </summary>
		protected void ShowError(int errorCode)
		{
			LabelPopup popup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");

			popup.SetTitleText(Language.Get("ER_BOX_INFO_POPUP_TITLE", "ERRORS"));

			string descriptionText = GetErrorText(errorCode);
			popup.SetDescriptionText(descriptionText);

			popup.SetAcceptButtonText(Language.Get("BU_ACCEPT", "BUILDER"));
			popup.SetAcceptButtonCallback(null);

			popup.Show();
		}

		/// <summary>
		/// Maps the three chest error codes to their own localized keys; any other code gets the
		/// default message.
		/// </summary>
		public static string GetErrorText(int errorCode)
		{
			string text = string.Empty;
			if(errorCode == ErrorCodes.ChestsInvalidInstanceId)
			{
				text = Language.Get("ER_BOX_INFO_POPUP_ChestsInvalidInstanceId", "ERRORS");
			}
			else if(errorCode == ErrorCodes.ChestsInvalidState) 
			{
				text = Language.Get("ER_BOX_INFO_POPUP_ChestsInvalidState", "ERRORS");
			}
			else if(errorCode == ErrorCodes.ChestsNotEnoughResources)
			{
				text = Language.Get("ER_BOX_INFO_POPUP_ChestsNotEnoughResources", "ERRORS");
			}
			else
			{
				text = Language.Get("ER_BOX_INFO_POPUP_DEFAULT", "ERRORS");
			}

			return text;
		}
    }
}
