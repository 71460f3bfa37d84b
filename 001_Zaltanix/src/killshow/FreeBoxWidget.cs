/*
 * Drives the free-chest button. It picks the free chest that finishes opening soonest, shows
 * either an open state or a countdown, and tints two chest images by how many free chests are
 * ready. During the countdown, a coroutine polls the remaining time every half second and calls
 * Refresh when it reaches zero, which switches to the open state. A click in the open state asks
 * the chest system to finish opening, then shows the prizes in the gacha menu or an error popup.
 * The _isProcessing flag blocks further clicks until one of those callbacks runs.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.Utils;
using System;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.coreserver.controllers;
using zaltanix.chests;
using zaltanix.corebase;
using System.Collections;
using zaltanix.ui;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.Core.Game.AssetsProviders;

namespace zaltanix.killshow
{
    public class FreeBoxWidget : BasicButton
    {
        public Image frame;
        public GameObject backgroundObject;
        public TextMeshProUGUI timeLeftLabel;
        public GameObject openLabelObject;

        public Image freeFront;

        public Image freeBack;

        [Inject] private ColorLibrary _colorLibrary;
        [Inject] private ServerTimeController _serverTime;
        [Inject] private ChestSystem _chestSystem;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;
        [Inject] private MenuProvider _menuProvider;
        [Inject] private MenuController _menuController;
        [Inject] private IAssetProvider _assetProvider;

        private Color _boxOpenColor;
        private Color _boxCloseColor;
        private Color _boxLockedColor;
        private bool _isInitialized;

        private Coroutine _refreshTimeLeftCoroutine;
        private bool _isProcessing;

        public void Show()
        {
            gameObject.SetActive(true);
            // The three colors are read once per instance, on its first Show, and kept in instance
            // fields.
            if (!_isInitialized)
            {
                _isInitialized = true;
                _boxOpenColor = _colorLibrary.GetAssociatedColor("boxOpen");
                _boxCloseColor = _colorLibrary.GetAssociatedColor("boxClose");
                _boxLockedColor = _colorLibrary.GetAssociatedColor("freeChestGray");
            }

            Refresh();
            // Cleared after Refresh, so showing the widget again re-enables clicks.
            _isProcessing = false;
        }

        public ChestModel model { get; private set; }

        private void Refresh()
        {
            DateTime finishOpenTime = DateTime.UtcNow;
            ChestModel firstAvailable = null;
            // Keeps the chest with the earliest finish time. The first chest is always taken, and
            // a later one replaces it when its time is equal or earlier, so ties go to the later
            // entry. E.g. finish times at minutes 5, 0 and 0 pick the third chest. With no free
            // chests, model stays null.
            foreach (string freeChestId in _gameDynamicModel.FreeChests)
            {
                ChestModel freeChest = _gameDynamicModel.chestWarehouse.Find(freeChestId);
                if (firstAvailable == null || freeChest.data.finishOpenTime <= finishOpenTime)
                {
                    firstAvailable = freeChest;
                    finishOpenTime = freeChest.data.finishOpenTime;
                }
            }

            model = firstAvailable;
            if (model == null)
            {
                Debug.LogError("FreeChest model not found");
                return;
            }

            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(model.template.icon,false,CleanType.MENU);

            // Any running countdown is stopped before ShowSoonMode may start a new one, so at most
            // one coroutine writes the label.
            StopRefreshTimeLeft();
            DateTime now = _serverTime.GetServerTime();
            // The mode is decided by server time: a finish time equal to now already counts as
            // open.
            if (now >= model.data.finishOpenTime)
            {
                ShowOpenMode();
            } else
            {
                ShowSoonMode();
            }

            RecolorChests();
        }

        public void Hide()
        {
            StopRefreshTimeLeft();
            gameObject.SetActive(false);
        }

        private void ShowOpenMode()
        {
            frame.color = _boxOpenColor;
            label.color = _boxCloseColor;
            backgroundObject.SetActive(false);
            openLabelObject.SetActive(true);
            timeLeftLabel.gameObject.SetActive(false);
        }

        /// <summary>
        /// The frame and label colors are swapped relative to ShowOpenMode. This state also starts
        /// the countdown coroutine, whose handle StopRefreshTimeLeft uses to stop it.
        /// </summary>
        private void ShowSoonMode()
        {
            frame.color = _boxCloseColor;
            label.color = _boxOpenColor;
            backgroundObject.SetActive(true);
            openLabelObject.SetActive(false);
            timeLeftLabel.gameObject.SetActive(true);
            _refreshTimeLeftCoroutine = StartCoroutine(RefreshTimeLeft());
        }

        /// <summary>
        /// Counts free chests whose finish time has passed by server time. 0 tints both images with
        /// the locked color, 1 leaves only the front one white and 2 makes both white; any other
        /// count leaves the colors as they were.
        /// </summary>
        private void RecolorChests()
        {
            int startedChests = 0;
            foreach (string freeChestId in _gameDynamicModel.FreeChests)
            {
                ChestModel freeChest = _gameDynamicModel.chestWarehouse.Find(freeChestId);
                DateTime now = _serverTime.GetServerTime();
                if (freeChest.data.finishOpenTime <= now)
                {
                    startedChests++;
                }
            }

            switch (startedChests)
            {
                case 0:

                    freeFront.color = _boxLockedColor;
                    freeBack.color = _boxLockedColor;
                    break;
                case 1:
                    freeFront.color = Color.white;
                    freeBack.color = _boxLockedColor;
                    break;
                case 2:
                    freeFront.color = Color.white;
                    freeBack.color = Color.white;
                    break;
                
            }
        }

        public void OnButtonClick()
        {
            // Acts only in the open state, recognized by the active open label, and only when a
            // chest is selected.
            if (!openLabelObject.activeInHierarchy || model == null)
                return;

            if (_isProcessing)
                return;

            // Set before the server call and cleared in both the success and the error callback,
            // so a second click in the meantime is ignored.
            _isProcessing = true;
            _menuProvider.GetMenu<OpenGachaMenu>("OpenGachaMenu", null);
            // The view name is captured before the request because the success callback calls
            // Refresh, which can replace model before menu.SetChestViewName runs.
            string chestViewName = model.template.view;
            _chestSystem.FinishOpenFree(model.data.id, delegate(GachaPrizesModel[] prizes)
            {
                // Runs after the server returns the prizes. The menu is configured and the top and
                // side bars are hidden before the menu is shown as the main menu.
                _menuProvider.GetMenu<OpenGachaMenu>("OpenGachaMenu", delegate(OpenGachaMenu menu)
                {
                    _isProcessing = false;
                    Refresh();
                    TopWidgetBar topWidgetBar = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
                    topWidgetBar.Hide();
                    SideWidgetBar sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
                    sideWidgetBar.Hide();
                    menu.SetPreviousMenu(OpenGachaMenu.ePreviousMenu.MAIN_MENU);
                    menu.SetChestViewName(chestViewName);
                    menu.SetPrizes(prizes);
                    menu.HideLootBoxesOwned();
                    _menuController.ShowMainMenu(menu, true);
                });
            }, delegate(int errorCode)
            {
                // On failure, BoxInfoPopup turns the error code into text, which is shown in a
                // popup whose accept button has no callback.
                _isProcessing = false;
                LabelPopup labelPopup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
                labelPopup.SetTitleText(Language.Get("ER_BOX_INFO_POPUP_TITLE", "ERRORS"));
                string description = BoxInfoPopup.GetErrorText(errorCode);
                labelPopup.SetDescriptionText(description);
                labelPopup.SetAcceptButtonText(Language.Get("BU_ACCEPT", "BUILDER"));
                labelPopup.SetAcceptButtonCallback(null);
                labelPopup.Show();
            });
        }

        /// <summary>
        /// Asks the chest system for the remaining time every 0.5 s instead of subtracting locally.
        /// When the time runs out it writes "0s" and calls Refresh, which picks the next chest and
        /// switches mode.
        /// </summary>
        private IEnumerator RefreshTimeLeft()
        {
            TimeSpan timeLeft = _chestSystem.GetOpenTimeLeft(model.data);
            while (timeLeft.TotalSeconds > 0)
            {
                timeLeftLabel.text = timeLeft.ToShortReadableTime();
                yield return new WaitForSeconds(0.5f);
                timeLeft = _chestSystem.GetOpenTimeLeft(model.data);
            }

            timeLeftLabel.text = "0s";
            Refresh();
        }

        private void StopRefreshTimeLeft()
        {
            if (_refreshTimeLeftCoroutine != null)
            {
                StopCoroutine(_refreshTimeLeftCoroutine);
                _refreshTimeLeftCoroutine = null;
            }
        }
    }
}
