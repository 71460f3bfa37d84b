/*
 * A button for one chest slot, drawn by Refresh in one of five states: empty, finished opening,
 * opening with a live countdown, locked because another box is opening, or waiting to be unlocked.
 * The owner sets the model, slot index, lock flag and success callback, then calls Show, which
 * calls Refresh. While a box is opening, a coroutine polls ChestSystem every half second for the
 * time left and the instant-open price, then switches to the finished state. Clicking a finished
 * box calls ChestSystem.FinishOpen and shows the prizes in the gacha menu. Clicking any other box
 * opens BoxInfoPopup. Both paths report back through the success callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.ui;
using zaltanix.corebase;
using zaltanix.resources;
using zaltanix.chests;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.calls.gachas;
using TMPro;

namespace zaltanix.killshow
{
	public class BoxWidget : BasicButton
	{
		#region Callbacks
		/// <summary>
		/// wasOpened is true when the chest was emptied by FinishOpen or the popup. It is false
		/// when the popup reports another kind of success.
		/// </summary>
		public delegate void OnSuccess(BoxWidget boxWidget, bool wasOpened);
		#endregion


		#region Inspector variables
		public Image frame;
		public GameObject container;
		public GameObject openTitleObject;
		public GameObject lockIconObject;
		public GameObject leagueWidget;
		public TextMeshProUGUI leagueLabel;
		public GameObject lockWidget;
		public TextMeshProUGUI lockLabel;
		public TextMeshProUGUI durationLabel;
		public GameObject openNowWidget;
		public TextMeshProUGUI priceLabel;
		public Image priceIcon;
		public GameObject timeLeftWidget;
		public TextMeshProUGUI timeLeftLabel;
		public GameObject emptyWidget;
		public ParticleSystem upgradingFx;
		public ParticleSystem readyFx;
		#endregion


		#region Properties		
		public ChestModel model { get; private set; }
		/// <summary>
		/// Only consulted by Refresh when the box is not opening, so an opening box never shows the
		/// locked state.
		/// </summary>
		public bool isLocked { get; private set; }
		#endregion


		#region Private variables
		[Inject] private MenuProvider _menuProvider;
		[Inject] private MenuController _menuController;
		[Inject] private ServerTimeController _serverTime;
		[Inject] private ChestSystem _chestSystem;
		[Inject] private GameStaticModel _gameStaticModel;
		[Inject] private IAssetProvider _assetProvider;
		[Inject] private ColorLibrary _colorLibrary;
		[Inject] private GameController _gameController;
		
		/// <summary>
		/// Kept so Refresh and Hide can stop the running countdown before another starts or the
		/// widget goes away.
		/// </summary>
		private Coroutine _refreshTimeLeftCoroutine;
		
		private OnSuccess _successCallback;
		
		/// <summary>
		/// Blocks repeat FinishOpen requests. Both request callbacks clear it, and so does Show.
		/// </summary>
		private bool _isProcessing;
		
		/// <summary>
		/// Slot number given by the owner. It is sent as a string to FinishOpen and passed to
		/// BoxInfoPopup.
		/// </summary>
		private int _inventoryIndex;
		
		/// <summary>
		/// Shared by every BoxWidget and filled once, by the first instance that runs Refresh.
		/// </summary>
		private static Color _frameFinishOpenColor;
		private static Color _frameEmptyColor;
		private static Color _frameOpeningColor;
		private static Color _frameUnlockColor;
		private static Material _originalUIMaterial;
		private static bool _isStaticInitialized = false;
		#endregion
		
		#region Tutorials
		/// <summary>
		/// Called with true after FinishOpen succeeds and with false after it fails. The popup path
		/// never calls it.
		/// </summary>
		public Action<bool> tutorialCallback;
		#endregion


		#region Public functions
		public void SetIsLocked(bool newIsLocked)
		{
			isLocked = newIsLocked;
		}

		public void SetSuccessCallback(OnSuccess successCallback)
		{
			_successCallback = successCallback;
		}

		/// <summary>
		/// Only stores the values. Nothing is redrawn until Refresh or Show runs.
		/// </summary>
		public void SetChestModel(ChestModel newModel, int newInventoryIndex)
		{
			model = newModel;
			_inventoryIndex = newInventoryIndex;
		}

		private void ShowFinishedOpenMode()
		{
			Debug.LogError("ShowFinishedOpenMode");
			// Restores the material captured at the first Refresh, undoing any material another
			// state or script may have set on the icon.
			icon.material = _originalUIMaterial;
			
			openTitleObject.SetActive(true);			
			openNowWidget.SetActive(false);
			timeLeftWidget.SetActive(false);
			
			frame.color = _frameFinishOpenColor;
			
			leagueWidget.SetActive(false);
			lockWidget.SetActive(false);
			lockIconObject.SetActive(false);;
			
			container.SetActive(true);
			emptyWidget.SetActive(false);
			
			if (upgradingFx != null)
			{
				upgradingFx.gameObject.SetActive(false);
			}
			if (readyFx != null)
			{
				readyFx.gameObject.SetActive(true);
				readyFx.Play();
			}
		}

		/// <summary>
		/// Shows the box widget in its state for a box that is being currently opened.
		/// </summary>
		private void ShowOpeningMode()
		{
			icon.material = _originalUIMaterial;
			
			openTitleObject.SetActive(false);	
			openNowWidget.SetActive(true);
			timeLeftWidget.SetActive(true);
			
			string priceResourceName = _chestSystem.GetOpenInstantlyPriceResource();
			ResourceStaticModel priceResource = _gameStaticModel.GetResource(priceResourceName);
			// The price icon comes from whichever resource ChestSystem reports for instant
			// opening, looked up through the static model.
			priceIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(priceResource.icon);
			
			frame.color = _frameOpeningColor;

			// Refresh stops any earlier countdown before choosing this state, so only one
			// RefreshTimeLeft runs per widget.
			_refreshTimeLeftCoroutine = StartCoroutine(RefreshTimeLeft());
			
			leagueWidget.SetActive(false);
			lockWidget.SetActive(false);
			lockIconObject.SetActive(false);;
			
			container.SetActive(true);
			emptyWidget.SetActive(false);
			
			if (upgradingFx != null)
			{
				upgradingFx.gameObject.SetActive(true);
				upgradingFx.Play();
			}
			if (readyFx != null)
			{
				readyFx.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Shows the box widget in its state for a box that is locked due to another currently being unlocked.
		/// </summary>
		private void ShowAnotherUnlockInProcessMode()
		{
			icon.material = _originalUIMaterial;

			string arena = model.data.arena;
			// A box with no arena gets a blank league label instead of a localization lookup.
			leagueLabel.text = string.IsNullOrEmpty(arena) ? string.Empty : Language.Get(arena, "ARENAS");
			lockIconObject.SetActive(true);
			lockLabel.text = Language.Get("BU_BOX_WIDGET_LOCKED", "BUILDER");

			int openTime = model.template.time_to_open;
			durationLabel.text = openTime.ToShortReadableTime(-1, TIME_UNIT.SECONDS, TIME_UNIT.HOURS);
			
			openTitleObject.SetActive(false);	
			openNowWidget.SetActive(false);
			
			leagueWidget.SetActive(true);
			timeLeftWidget.SetActive(false);
			lockWidget.SetActive(true);
			
			frame.color = _frameUnlockColor;
			
			container.SetActive(true);			
			emptyWidget.SetActive(false);
			
			if (upgradingFx != null)
			{
				upgradingFx.gameObject.SetActive(false);
			}
			if (readyFx != null)
			{
				readyFx.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Shows the box widget in its state for a box that is being currently unlocked.
		/// </summary>
		private void ShowUnlockMode()
		{
			icon.material = _originalUIMaterial;

			string arena = model.data.arena;
			leagueLabel.text = string.IsNullOrEmpty(arena) ? string.Empty : Language.Get(arena, "ARENAS");
			lockIconObject.SetActive(false);
			lockLabel.text = Language.Get("BU_BOX_WIDGET_UNLOCK", "BUILDER");

			int openTime = model.template.time_to_open;
			durationLabel.text = openTime.ToShortReadableTime(-1, TIME_UNIT.SECONDS, TIME_UNIT.HOURS);
			
			openTitleObject.SetActive(false);
			openNowWidget.SetActive(false);
			
			leagueWidget.SetActive(true);
			timeLeftWidget.SetActive(false);
			lockWidget.SetActive(true);
			
			frame.color = _frameUnlockColor;
			
			container.SetActive(true);			
			emptyWidget.SetActive(false);
			
			if (upgradingFx != null)
			{
				upgradingFx.gameObject.SetActive(false);
			}
			if (readyFx != null)
			{
				readyFx.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Shows the widget.
		/// </summary>
		public void Show()
		{
			gameObject.SetActive(true);
			
			// Refresh runs before _isProcessing is cleared, so the redraw happens first.
			Refresh();	
			
			_isProcessing = false;
		}

		/// <summary>
		/// Hides the widget.
		/// </summary>
		public void Hide()
		{
			// Dropping the callback means OnBoxInfoPopupSuccess reports nothing after the widget
			// is hidden.
			_successCallback = null;

			StopRefreshTimeLeft();

			if (upgradingFx != null)
			{
				upgradingFx.gameObject.SetActive(false);
			}
			if (readyFx != null)
			{
				readyFx.gameObject.SetActive(false);
			}
			
			
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows this box widget in the correct visual state depending on the data of the model.
		/// </summary>
		public void Refresh()
		{
			// Colors and the icon's starting material come from whichever instance refreshes
			// first. Every later instance reuses them.
			if (!_isStaticInitialized)
			{
				_isStaticInitialized = true;
				_frameFinishOpenColor = _colorLibrary.GetAssociatedColor("boxWidgetFinishOpen");
				_frameEmptyColor = _colorLibrary.GetAssociatedColor("boxWidgetEmpty");
				_frameOpeningColor = _colorLibrary.GetAssociatedColor("boxWidgetOpening");
				_frameUnlockColor = _colorLibrary.GetAssociatedColor("boxWidgetUnlock");
				_originalUIMaterial = icon.material;
			}
			
			// Stopping here means only the opening state, which starts a new coroutine, has a live
			// countdown.
			StopRefreshTimeLeft();

			if (model != null)
			{
				// isOpening wins over isLocked. An opening box is never drawn as locked even when
				// the owner has flagged it.
				if (model.data.isOpening)
				{
					DateTime currentServerTime = _serverTime.GetServerTime();
					// Example: finishOpenTime 12:00:00 and server time 12:00:00 counts as
					// finished, because the test is >=. Server time 11:59:59 counts as still
					// opening.
					if (currentServerTime >= model.data.finishOpenTime)
					{
						// It has finished the opening timer.						
						ShowFinishedOpenMode();
					}
					else
					{
						// It has not finished yet, it is currently being opened.
						ShowOpeningMode();
					}
				}
				else if (isLocked)
				{
					// It is waiting to be unlocked due to another being unlocked/upgraded.
					ShowAnotherUnlockInProcessMode();
				}
				else
				{
					// It is waiting to be unlocked/upgraded.
					ShowUnlockMode();
				}
				
				icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(model.template.icon);
				// Every box with a model can be clicked. Empty slots cannot.
				button.interactable = true;
			}
			else
			{
				// Empty slot: the content is hidden and only the empty placeholder shows.
				frame.color = _frameEmptyColor;
				
				container.SetActive(false);
				emptyWidget.SetActive(true);

				button.interactable = false;
				
				if (upgradingFx != null)
				{
					upgradingFx.gameObject.SetActive(false);
				}
				if (readyFx != null)
				{
					readyFx.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// True while a FinishOpen request is in flight.
		/// </summary>
		public bool inRequest { get { return _isProcessing; } }
		
		public void SetTutorialCallback(Action <bool> _tutorialCallback)
		{
			tutorialCallback = _tutorialCallback;
		}
		#endregion


		#region Public callbacks
		public void OnButtonClick()
		{

			// The finished state is read from the title object being visible, not from the model.
			// So a box whose countdown reached zero in RefreshTimeLeft counts as finished too.
			if (openTitleObject.activeInHierarchy)
			{
				if (_isProcessing)
				{
					return;
				}
				
				_isProcessing = true;

				_menuProvider.GetMenu<OpenGachaMenu>("OpenGachaMenu", null);
				
				// Read before the request, because OnBoxInfoPopupSuccess(true) below can lead the
				// owner to clear the model with SetChestModel(null, -1).
				string chestViewName = model.template.view;
				_chestSystem.FinishOpen(model.data.id, _inventoryIndex.ToString(), (prizes) =>
				{
					_menuProvider.GetMenu<OpenGachaMenu>("OpenGachaMenu", menu =>
					{
						// Clears the guard and reports the box as opened before the menu is set
						// up.
						_isProcessing = false;
						OnBoxInfoPopupSuccess(true);
						
						TopWidgetBar menuTop = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
						menuTop.Hide();
						SideWidgetBar menuSide = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
						menuSide.Hide();
				
						menu.SetPreviousMenu(OpenGachaMenu.ePreviousMenu.MAIN_MENU);
				
						menu.SetChestViewName(chestViewName);
						menu.SetPrizes(prizes);
						// Unlike the gallery path, the owned-boxes display is hidden for a chest
						// opened from a slot.
						menu.HideLootBoxesOwned();
				
						_menuController.ShowMainMenu(menu, true);
					});
					
					// This runs as soon as FinishOpen succeeds, whether or not the menu callback
					// above has run yet.
					if (tutorialCallback != null)
					{
						tutorialCallback(true);
					}
					
				}, (errorCode) =>
				{
					_isProcessing = false;
					
					LabelPopup notEnoughFunds = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
					// BoxInfoPopup maps the error code to the description text.
					string errorDescription = BoxInfoPopup.GetErrorText(errorCode);
					notEnoughFunds.SetTitleText(Language.Get("ER_BOX_INFO_POPUP_TITLE", "ERRORS"));
					notEnoughFunds.SetDescriptionText(errorDescription);
					notEnoughFunds.SetAcceptButtonText(Language.Get("BU_ACCEPT", "BUILDER"));
					notEnoughFunds.SetAcceptButtonCallback(null);
					notEnoughFunds.Show();
					
					if (tutorialCallback != null)
					{
						tutorialCallback(false);
					}
				});
			}
			else
			{
				// Any state other than finished goes to the info popup. The popup gets the lock
				// flag and reports back through the same success path.
				_menuProvider.GetMenu<BoxInfoPopup>("BoxInfoPopup", menu =>
				{
					menu.SetChestModel(model, _inventoryIndex);
					menu.SetIsLocked(isLocked);
					menu.SetSuccessCallback(OnBoxInfoPopupSuccess);
					menu.Show();
				});
			}
		}
		#endregion


		#region Private functions
		private IEnumerator RefreshTimeLeft()
		{
			TimeSpan openTime;
			// One call returns both the instant-open price, formatted with the N0 pattern, and the
			// remaining time through the out value.
			string priceText = (_chestSystem.GetOpenInstantlyPriceQuantity(model.data, out openTime)).ToDotSeparated("N0");
			// The loop ends once the remaining time is zero or negative. A box already past its
			// finish time skips straight to the zero labels.
			while (openTime.TotalSeconds > 0)
			{
				priceLabel.text = priceText;
				timeLeftLabel.text = openTime.ToShortReadableTime(2, TIME_UNIT.SECONDS, TIME_UNIT.HOURS);
				
				// The price and time are polled every half second, so the labels can trail the
				// real time by up to that much.
				yield return new WaitForSeconds(0.5f);

				priceText = (_chestSystem.GetOpenInstantlyPriceQuantity(model.data, out openTime)).ToDotSeparated("N0");
			}

			priceLabel.text = "0";
			timeLeftLabel.text = "0s";

			
			// Switches to the finished state without asking the model, which is what makes such a
			// box clickable for FinishOpen.
			ShowFinishedOpenMode();
		}
		
		private void StopRefreshTimeLeft()
		{
			if (_refreshTimeLeftCoroutine != null)
			{
				StopCoroutine(_refreshTimeLeftCoroutine);
				_refreshTimeLeftCoroutine = null;
			}
		}

		/// <summary>
		/// Passes this widget along so the owner can find which slot succeeded.
		/// </summary>
		private void OnBoxInfoPopupSuccess(bool wasOpened)
		{
			if (_successCallback != null)
			{
				_successCallback(this, wasOpened);
			}
		}
		#endregion
	}
}
