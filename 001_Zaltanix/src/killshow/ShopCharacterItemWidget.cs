/*
 * Displays one character flash-sale offer and handles buying it. The owner sets a category id and
 * a sale model, which resolves the character's static model, and then calls Show. Show fills the
 * icon, name, rarity colours, tokens and price, and starts a countdown to the sale's end date. A
 * hidden or missing sale shows a not-available label instead. On purchase, a short balance leads
 * to a popup that links to the shop. Otherwise the widget shows a wait popup and makes a server
 * call; success opens the gacha menu with the returned prizes, and failure shows an error popup.
 */
using TMPro;
using UnityEngine;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.ui;
using zaltanix.coreserver.calls;
using zaltanix.resources;
using UnityEngine.UI;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.Kernel;
using zaltanix.corebase.user;
using UnityEngine.Events;
using zaltanix.inapp;
using System;

namespace zaltanix.killshow {
    public class ShopCharacterItemWidget : MonoBehaviour {
        public TextMeshProUGUI notAvailableLabel;

        public GameObject container;

        public TextMeshProUGUI title;

        public TextMeshProUGUI timeLeftLabel;

        public TextMeshProUGUI tokensLabel;

        public TextMeshProUGUI nameLabel;

        public TextMeshProUGUI rarityLabel;

        public Image rarityFrame;

        public Image frame;

        public BasicButton buyButton;

        public Image icon;

        public GameObject newWidgetObject;

        public Button button;


        public IncrementalFlashSaleModel saleModel { get; private set; }

        public CharacterStaticModel characterStaticModel { get; private set; }


        [Inject]
        private IAssetProvider _assetProvider;

        [Inject]
        private ColorLibrary _colorLibrary;

        [Inject]
        private GameStaticModel _gameStaticModel;

        [Inject]
        private ServerTimeController _serverTimeController;

        [Inject]
        private DiContainer _zenject;

        [Inject]
        private IMessageBusGlobalSubscriber _messageBus;

        [Inject]
        private MenuProvider _menuProvider;

        [Inject]
        private MenuController _menuController;

        [Inject]
        private UserController _userController;

        [Inject]
        private InGameSystem _inGameSystem;


        /// <summary>
        /// Chest view name handed to the gacha menu when prizes are opened.
        /// </summary>
        private const string CHEST_VIEW = "Loot_Box_Quantico";


        private static bool _isStaticInitialized;

        /// <summary>
        /// Character rarity is used directly as an index into this array and into
        /// _rarityNameFrameColors, so it must be below both lengths.
        /// </summary>
        private static string[] _rarityLabelKeys = new string[] { "COMMON_TITLE", "RARE_TITLE", "EPIC_TITLE" };

        /// <summary>
        /// Sized from CharacterWidget's key list and filled once, in the first Show.
        /// </summary>
        private static Color[] _rarityNameFrameColors = new Color[CharacterWidget.rarityNameFrameColorKeys.Length];

        private Coroutine _refreshTimeLeftCoroutine;

        private DateTime _endDate;

        private int _categoryId;


        public void SetCategoryId(int newCategoryId) {
            _categoryId = newCategoryId;
        }

        public void SetIncrementalFlashSaleModel(IncrementalFlashSaleModel newSaleModel) {
            saleModel = newSaleModel;

            if (saleModel != null) {
                // The static model is found by the dynamic model's characterId and cast to
                // CharacterStaticModel. Passing null clears both models.
                var characterStaticId = saleModel.dynamicModel.characterId;
                characterStaticModel = (CharacterStaticModel)_gameStaticModel.GetCharacter(characterStaticId);
            }
            else {
                characterStaticModel = null;
            }
        }

        public void Show() {
            // If the object was inactive, this can run OnEnable right away, which may start a
            // countdown with the previous _endDate. The stop step below throws that one away.
            gameObject.SetActive(true);

            //Only once per game for all creature item widgets
            if (!_isStaticInitialized) {
                _isStaticInitialized = true;

                for (int i = 0; i < CharacterWidget.rarityNameFrameColorKeys.Length; ++i) {
                    _rarityNameFrameColors[i] = _colorLibrary.GetAssociatedColor(CharacterWidget.rarityNameFrameColorKeys[i]);
                }
            }

            // Clears any earlier countdown before the content is refreshed. The coroutine is
            // started again below once _endDate is read, or from OnEnable.
            if (_refreshTimeLeftCoroutine != null) {
                StopCoroutine(_refreshTimeLeftCoroutine);
                _refreshTimeLeftCoroutine = null;
            }

            // Content is shown only when a model exists and its dynamic model has show set.
            // Otherwise the button is disabled and only the not-available label is visible.
            if (saleModel != null && saleModel.dynamicModel.show) {
                button.interactable = true;

                _endDate = saleModel.GetEndDate();
                // StartCoroutine needs an object that is active in the hierarchy. If a parent is
                // inactive, OnEnable starts the countdown once it becomes active.
                if (gameObject.activeInHierarchy) {
                    _refreshTimeLeftCoroutine = StartCoroutine(RefreshTimeLeft());
                }

                notAvailableLabel.gameObject.SetActive(false);
                container.SetActive(true);

                // The icon resource name is the character's icon name plus "_3x".
                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>((characterStaticModel.icon + "_3x"));
                nameLabel.text = Language.Get(characterStaticModel.name, "CHARACTERS");

                var rarityIndex = characterStaticModel.rarity;

                // The same rarity colour is used for both the name strip and the outer frame.
                rarityFrame.color = _rarityNameFrameColors[rarityIndex];
                rarityLabel.text = Language.Get(_rarityLabelKeys[rarityIndex], "CHARACTERS");

                frame.color = _rarityNameFrameColors[rarityIndex];

                title.text = Language.Get(saleModel.templateId, "OFFERS");
                tokensLabel.text = saleModel.staticModel.tokens.ToDotSeparated();

                buyButton.label.text = saleModel.staticModel.price.ToDotSeparated();

                var resourceStaticModel = _gameStaticModel.GetResource(saleModel.staticModel.resource);
                // The buy button shows the sale price and the icon of the resource it is paid in.
                buyButton.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(resourceStaticModel.icon);
            } else {
                button.interactable = false;

                notAvailableLabel.gameObject.SetActive(true);
                container.SetActive(false);
            }
        }

        /// <summary>
        /// Restarts the countdown whenever the widget becomes active again while a visible sale is
        /// set. Unity stops a behaviour's coroutines when its object is deactivated.
        /// </summary>
        private void OnEnable() {
            if (saleModel != null && saleModel.dynamicModel.show) {
                _refreshTimeLeftCoroutine = StartCoroutine(RefreshTimeLeft());
            }
        }
        
        public void Hide() {
            gameObject.SetActive(false);

            // Clearing the model here also means a later OnEnable will not start a countdown until
            // a new model is set.
            saleModel = null;
            characterStaticModel = null;
            // Deactivating the object above has already stopped the coroutine, so only the handle
            // needs clearing.
            _refreshTimeLeftCoroutine = null;
        }

        public void OnBuyButtonClick() {
            if (saleModel == null || !saleModel.dynamicModel.show) {
                return;
            }

            var resourceId = saleModel.staticModel.resource;
            var characterCost = saleModel.staticModel.price;

            // Balance check done on the client. For example, a price of 500 with 300 owned opens
            // the popup and makes no server call.
            if (_userController.GetResourceAmount(resourceId) < characterCost) {
                // The resource's localized "_QUANTITY" string is formatted with the price and then
                // placed in the description.
                var resourceNameKey = resourceId + "_QUANTITY";
                var resourceName = string.Format(Language.Get(resourceNameKey, "RESOURCES"), characterCost.ToDotSeparated());
                var description = string.Format(Language.Get("BU_CHARACTER_SALE_ERROR_RESOURCES_REQUIRED_DESCRIPTION", "BUILDER"), resourceName);
                var popup = _menuProvider.GetMenuNow<GoToMenuPopup>("GoToMenuPopup");
                popup.SetTitleText(Language.Get("BU_CHARACTER_SALE_ERROR_RESOURCES_REQUIRED_TITLE", "BUILDER"));
                popup.SetDescriptionText(description);
                popup.SetAcceptButtonText(Language.Get("BU_GO_TO_STORE_BUTTON", "BUILDER"));
                // Accepting opens the shop at category 0. Cancel has no extra action.
                popup.SetAcceptButtonCallback(() => OnGoToStoreButtonClick(0));
                popup.SetCancelButtonCallback(null);
                popup.Show();

                return;
            }

            // The wait popup is shown before the call and hidden in both the success and failure
            // callbacks.
            ShowWaitPopup();

            var call = _zenject.Resolve<CallIncrementalFlashSalesPurchase>();

            var saleId = saleModel.templateId;
            var characterId = characterStaticModel.id;
            call.saleId = saleId;
            call.characterId = characterId;
            call.Call(delegate (CallBase callObject) { 
                HideWaitPopup();

                // The success callback uses the sale and character ids read at click time, so a
                // Hide before the reply does not affect it.
                _inGameSystem.SendEvents(saleId + "_" + characterId, characterCost, resourceId);

                // The prizes are read from the call object after the server replied.
                OpenGacha(call.prizes);
            }, delegate (CallBase callObject) {
                HideWaitPopup();

                OnPurchaseError(
                    Language.Get("ME_ERROR_INGAME_PURCHASE_TITLE", "MESSAGES"),
                    Language.Get("ME_ERROR_INGAME_PURCHASE_DESC", "MESSAGES"),
                    Language.Get("ME_ERROR_INGAME_PURCHASE_ACCEPT", "MESSAGES")
                );
            });
        }

        private void OnGoToStoreButtonClick(int categoryId) {
            // The category is set and the menu refreshed only once the menu provider has the
            // ShopMenu ready.
            _menuProvider.GetMenu<ShopMenu>("ShopMenu", delegate (ShopMenu menu) {
                menu.SetInitialCategory(categoryId);
                menu.Refresh();
            });
        }

        private void ShowWaitPopup() {
            var popup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
            popup.SetTitleText(Language.Get("ME_WAIT_PURCHASE_TITLE", "MESSAGES"));
            popup.SetDescriptionText(Language.Get("ME_WAIT_PURCHASE_DESC", "MESSAGES"));
            popup.Show();
        }

        private void HideWaitPopup() {
            // Fetches the same named popup that ShowWaitPopup opened, so it can be hidden.
            var popup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
            popup.Hide();
        }

        private void OpenGacha(GachaPrizesModel[] prizes) {
            // Once the gacha menu is ready, both widget bars are hidden. The menu is told to
            // return to the shop at this widget's category, given the chest view and prizes, and
            // shown as the main menu.
            _menuProvider.GetMenu<OpenGachaMenu>("OpenGachaMenu", delegate (OpenGachaMenu menu) {
                var widgetBar = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
                widgetBar.Hide();

                var sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
                sideWidgetBar.Hide();

                menu.SetPreviousCategoryId(_categoryId);
                menu.SetPreviousMenu(OpenGachaMenu.ePreviousMenu.SHOP_MENU);

                menu.SetChestViewName(CHEST_VIEW);

                menu.SetPrizes(prizes);
                menu.HideLootBoxesOwned();

                _menuController.ShowMainMenu(menu, true);
            });
        }

        private System.Collections.IEnumerator RefreshTimeLeft() {            
            // Time left is recomputed from server time every half second rather than counted down
            // locally. For example, an end at 10:00:05 with server time 10:00:00 gives 5 s, and
            // the loop ends once this reaches zero or below.
            var timeLeft = _endDate.Subtract(_serverTimeController.GetServerTime());

            while (timeLeft.TotalSeconds > 0) {
                timeLeftLabel.text = timeLeft.ToCronometer();
                yield return new WaitForSeconds(0.5f);
                timeLeft = _endDate.Subtract(_serverTimeController.GetServerTime());
            }

            // Reached at once if the sale had already ended, so an expired offer shows zeros.
            timeLeftLabel.text = "00:00:00";
        }

        private void OnPurchaseError(string title, string description, string acceptText) {
            var popup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
            popup.SetTitleText(title);
            popup.SetDescriptionText(description);
            popup.SetAcceptButtonText(acceptText);
            // The error popup has no follow-up action when accepted.
            popup.SetAcceptButtonCallback(null);
            popup.Show();
        }

    }

}
