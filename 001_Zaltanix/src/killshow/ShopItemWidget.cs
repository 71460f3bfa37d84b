/*
 * Shows one shop offer and runs its purchase. An offer is either in-game, paid with a game
 * resource, or in-app, paid through the store; which one depends on the model set before Show.
 * Show fills the labels, colors, icon and price, and turns on the matching buy button and info
 * layout. Hide clears both models. In-app purchases start at once behind a wait popup. In-game
 * purchases first open an info popup, and its accept callback checks the player's balance before
 * buying. Both purchase callbacks close the wait popup, report failures in a popup, and open the
 * gacha menu with the returned prizes after a successful chest purchase.
 */
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.calls.inapp;
using zaltanix.inapp;
using zaltanix.resources;
using zaltanix.ui;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Kernel;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class ShopItemWidget : BasicButton
    {
        /// <summary>
        /// Chest view name that OpenGacha falls back to when the chest lookup returns null.
        /// </summary>
        private const string CHEST_VIEW = "Loot_Box";

        /// <summary>
        /// Values compared against call.result in both purchase callbacks. Any other value only
        /// closes the wait popup.
        /// </summary>
        private const int CALL_RESULT_CANCEL = -1;
        private const int CALL_RESULT_SUCCESS = 1;
        private const int CALL_RESULT_FAILED = 2;

        [Inject]
        private ColorLibrary _colorLibrary;

        [Inject]
        private InAppSystem _inAppSystem;

        [Inject]
        private InGameSystem _inGameSystem;

        [Inject]
        private NativeInAppSystem _nativeInAppSystem;

        [Inject]
        private GameStaticModel _gameStaticModel;

        [Inject]
        private IAssetProvider _assetProvider;

        [Inject]
        private MenuProvider _menuProvider;

        [Inject]
        private UserController _userController;

        [Inject(Id = "localplayer")]
        private UserModel _userModel;

        [Inject]
        private MenuController _menuController;

        [Inject]
        private IMessageBusGlobalSubscriber _messageBus;

        /// <summary>
        /// Passed to the gacha menu as its previous category id after a chest purchase succeeds.
        /// The bar and label colors do not use it; they use the model's own category_id.
        /// </summary>
        private int _categoryId;

        public UnityEngine.UI.Image leftBar;
        public TextMeshProUGUI itemNameLabel;
        public TextMeshProUGUI itemAmountLabel;

        public GameObject itemInfoWidgetObject;
        public Image featuredFrame;
        public TextMeshProUGUI featuredLabel;

        public BasicButton buyInAppButton;
        public BasicButton buyInGameButton;
        public GameObject plusChestWidgetObject;
        public Image plusChestIcon;
        public TextMeshProUGUI itemNamePlusChestLabel;
        public TextMeshProUGUI itemAmountPlusChestLabel;
        public GameObject itemInfoPlusChestWidgetObject;

        /// <summary>
        /// At least one model must be non-null before Show. When both are set, the in-game model
        /// wins in Show and in OnBuyButtonClick.
        /// </summary>
        public InAppStaticModel inAppModel { get; private set; }
        public InGameStaticModel inGameModel { get; private set; }

        public void SetCategoryId(int newCategoryId)
        {
            _categoryId = newCategoryId;
        }

        public void SetInAppModel(InAppStaticModel newModel)
        {
            inAppModel = newModel;
        }

        public void SetInGameModel(InGameStaticModel newModel)
        {
            inGameModel = newModel;
        }

        public void Show()
        {
            gameObject.SetActive(true);

            if (inGameModel != null)
            {
                InitInGame();
            }
            else
            {
                InitInApp();
            }
        }

        /// <summary>
        /// Both models are cleared because Show takes the in-game path whenever inGameModel is
        /// non-null. A stale in-game model would otherwise override a newly set in-app model.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
            inAppModel = null;
            inGameModel = null;
        }

        /// <summary>
        /// Name and amount labels use the offer's first resource (index 0).
        /// </summary>
        private void InitInApp()
        {
            InitCommon(inAppModel.GetResourceType(0), inAppModel.GetResourceAmount(0), inAppModel.category_id,
                inAppModel.featured);

            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(inAppModel.icon);

            string price;
            // The price comes from the store's native product data when it is loaded and contains
            // this sku. Otherwise the model's pseudoprice is shown.
            if (_nativeInAppSystem.areNativeInAppsLoaded && _nativeInAppSystem.nativeInApps.ContainsKey(inAppModel.sku))
            {
                NativeInApp inApp = _nativeInAppSystem.nativeInApps[inAppModel.sku];
                // A price value of zero shows the localized free label. An empty currency symbol
                // shows the store's own formatted price string. Otherwise the symbol and numeric
                // value are joined with a space.
                if (inApp.priceValue == 0)
                {
                    price = Language.Get("BU_SHOP_FREE", "BUILDER");
                }
                else if (string.IsNullOrEmpty(inApp.currencySymbol))
                {
                    price = inApp.price;
                }
                else
                {
                    price = inApp.currencySymbol + " " + inApp.priceValue.ToString();
                }
            }
            else
            {
                // Used when native products are not loaded or this sku is not among them; the
                // dollar sign is fixed here.
                price = "$ " + inAppModel.pseudoprice.ToDotSeparated();
            }

            buyInAppButton.label.text = price;

            buyInAppButton.gameObject.SetActive(true);
            buyInGameButton.gameObject.SetActive(false);

            // Chest offers swap the plain info block for the plus-chest layout. They copy the name
            // and amount texts that InitCommon just wrote and add the chest's icon.
            if (IsInappChest())
            {
                itemInfoWidgetObject.SetActive(false);
                plusChestWidgetObject.SetActive(true);
                itemInfoPlusChestWidgetObject.SetActive(true);
                itemNamePlusChestLabel.text = itemNameLabel.text;
                itemAmountPlusChestLabel.text = itemAmountLabel.text;
                ChestStaticModel chestStaticModel = _gameStaticModel.GetChest(inAppModel.chest);
                plusChestIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(chestStaticModel.icon);
            }
            else
            {
                itemInfoWidgetObject.SetActive(true);
                plusChestWidgetObject.SetActive(false);
                itemInfoPlusChestWidgetObject.SetActive(false);
            }
        }

        /// <summary>
        /// In-game offers always use the plain info layout; a chest only changes the label texts.
        /// </summary>
        private void InitInGame()
        {
            InitCommon(inGameModel.result_resource, inGameModel.amount_result, inGameModel.category_id,
                inGameModel.featured);

            itemInfoWidgetObject.SetActive(true);
            plusChestWidgetObject.SetActive(false);
            itemInfoPlusChestWidgetObject.SetActive(false);

            // For a chest offer, the name label shows the arena for the player's current elo and
            // the amount label shows the localized chest name. Both overwrite what InitCommon
            // wrote.
            if (!string.IsNullOrEmpty(inGameModel.chest_id))
            {
                int elo = _userModel.elo.Value;
                ArenaStaticModel arenaStaticModel = _gameStaticModel.GetArenaByElo(elo);

                string arenaName = Language.Get(arenaStaticModel.id, "ARENAS");
                string chestName = Language.Get(inGameModel.chest_id, "BOXES");

                itemAmountLabel.text = chestName;
                itemNameLabel.text = arenaName;
            }

            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(inGameModel.icon);
            // The button shows the cost in the paying resource (inGameModel.resource). The labels
            // above show result_resource, what the player receives.
            buyInGameButton.label.text = inGameModel.amount.ToDotSeparated();

            ResourceStaticModel resource = _gameStaticModel.GetResource(inGameModel.resource);
            buyInGameButton.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(resource.icon);

            buyInAppButton.gameObject.SetActive(false);
            buyInGameButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Color keys get the category id appended; category 2, for example, reads "shopItemBar2",
        /// "shopItemAmount2" and "shopItemNameLabel2".
        /// </summary>
        private void InitCommon(string resourceId, int amount, int categoryId, string featured)
        {
            itemNameLabel.text = Language.Get(resourceId, "RESOURCES");
            itemAmountLabel.text = amount.ToDotSeparated();
            leftBar.color = _colorLibrary.GetAssociatedColor("shopItemBar" + categoryId);
            itemAmountLabel.color = _colorLibrary.GetAssociatedColor("shopItemAmount" + categoryId);
            itemNameLabel.color = _colorLibrary.GetAssociatedColor("shopItemNameLabel" + categoryId);

            // A non-empty featured string serves as both a color key and a localization key for
            // the badge.
            if (!string.IsNullOrEmpty(featured))
            {
                featuredFrame.gameObject.SetActive(true);
                featuredFrame.color = _colorLibrary.GetAssociatedColor(featured);
                featuredLabel.text = Language.Get(featured, "BUILDER");
            }
            else
            {
                featuredFrame.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The wait popup opens before the request; OnInAppPurchaseFinished closes it again.
        /// </summary>
        public void OnBuyInAppButtonClick()
        {
            ShowWaitPopup();
            _inAppSystem.Purchase(inAppModel, "Shop", OnInAppPurchaseFinished);
        }

        /// <summary>
        /// The menu is delivered through a callback. Accepting in the popup runs
        /// OnBuyIngameAccepted, which still checks the balance.
        /// </summary>
        private void ChestPopup()
        {
            _menuProvider.GetMenu<BoxShopInfoPopup>("BoxShopInfoPopup", (menu) =>
            {
                menu.SetChestModel(inGameModel, OnBuyIngameAccepted);
                menu.Show();
            });
        }

        /// <summary>
        /// If the player holds less of the paying resource than the cost, this opens an error popup
        /// and sends no purchase. Otherwise it opens the wait popup and starts the in-game
        /// purchase.
        /// </summary>
        public void OnBuyIngameAccepted()
        {
            string resource = inGameModel.resource;

            if (_userController.GetResourceAmount(resource) < inGameModel.amount)
            {
                // The resource-specific "_QUANTITY" template is filled with the cost first. The
                // result is then inserted into the generic error description.
                string neededResourcesString =
                    string.Format(Language.Get(resource + "_QUANTITY", "RESOURCES"),
                        inGameModel.amount.ToDotSeparated());
                string description = string.Format(
                    Language.Get("BU_SHOP_PURCHASE_ERROR_RESOURCES_REQUIRED_DESCRIPTION", "BUILDER"),
                    neededResourcesString);

                GoToMenuPopup popup = _menuProvider.GetMenuNow<GoToMenuPopup>("GoToMenuPopup");
                popup.SetTitleText(Language.Get("BU_SHOP_PURCHASE_ERROR_RESOURCES_REQUIRED_TITLE", "BUILDER"));
                popup.SetDescriptionText(description);
                popup.SetAcceptButtonText(Language.Get("BU_GO_TO_STORE_BUTTON", "BUILDER"));
                // Accepting sends the player to the shop at category 0, not at this offer's
                // category.
                popup.SetAcceptButtonCallback(() => { OnGoToStoreButtonClick(0); });
                popup.SetCancelButtonCallback(null);
                popup.Show();

                return;
            }

            ShowWaitPopup();
            _inGameSystem.Purchase(inGameModel, "Shop", OnInGamePurchaseFinished);
        }

        /// <summary>
        /// The shop menu arrives through a callback; its initial category is set before Refresh so
        /// the refresh shows that tab.
        /// </summary>
        private void OnGoToStoreButtonClick(int categoryId)
        {
            _menuProvider.GetMenu<ShopMenu>("ShopMenu", (menu) =>
            {
                menu.SetInitialCategory(categoryId);
                menu.Refresh();
            });
        }

        /// <summary>
        /// An in-app offer counts as a chest when its chest id is non-empty; the same rule applies
        /// to chest_id below.
        /// </summary>
        private bool IsInappChest()
        {
            return !string.IsNullOrEmpty(inAppModel.chest);
        }

        private bool IsIngameChest()
        {
            return !string.IsNullOrEmpty(inGameModel.chest_id);
        }

        /// <summary>
        /// Entry point for the generic buy button. It uses the same model precedence as Show.
        /// </summary>
        public void OnBuyButtonClick()
        {
            if (inGameModel != null)
            {
                OnBuyInGameButtonClick();
            }
            else
            {
                OnBuyInAppButtonClick();
            }
        }

        /// <summary>
        /// Chest offers are confirmed in the box info popup and other offers in the in-game info
        /// popup. Both confirm through OnBuyIngameAccepted.
        /// </summary>
        public void OnBuyInGameButtonClick()
        {
            if (IsIngameChest())
            {
                ChestPopup();
            }
            else
            {
                IngamePopup();
            }
        }

        private void IngamePopup()
        {
            _menuProvider.GetMenu<IngameShopInfoPopup>("IngameShopInfoPopup", (menu) =>
            {
                string resource = inGameModel.resource;
                menu.SetIngameModel(inGameModel, OnBuyIngameAccepted);
                menu.Show();
            });
        }

        private void ShowWaitPopup()
        {
            WaitPopup popup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
            popup.SetTitleText(Language.Get("ME_WAIT_PURCHASE_TITLE", "MESSAGES"));
            popup.SetDescriptionText(Language.Get("ME_WAIT_PURCHASE_DESC", "MESSAGES"));
            popup.Show();
        }

        /// <summary>
        /// The wait popup is closed first, whatever the result.
        /// </summary>
        private void OnInAppPurchaseFinished(zaltanix.coreserver.calls.inapp.CallInApp call)
        {
            WaitPopup popup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");

            popup.Hide();

            switch (call.result)
            {
                case CALL_RESULT_FAILED:
                    OnPurchaseError(Language.Get("ME_ERROR_INAPP_PURCHASE_TITLE", "MESSAGES"),
                        Language.Get("ME_ERROR_INAPP_PURCHASE_DESC", "MESSAGES"),
                        Language.Get("ME_ERROR_INAPP_PURCHASE_ACCEPT", "MESSAGES"));
                    break;
                case CALL_RESULT_CANCEL:
                    break;
                // After success only chest offers do more: a gacha success event carrying the
                // prizes is published, then the gacha menu opens. Non-chest purchases end here.
                case CALL_RESULT_SUCCESS:
                    if (IsInappChest())
                    {
                        _messageBus.Notify(new zaltanix.coreserver.calls.gachas.EventGachaCallSuccessful(call.prizes));
                        OpenGacha(inAppModel.chest, call.prizes);
                    }

                    break;
            }
        }

        /// <summary>
        /// The view name comes from the chest's static model, or CHEST_VIEW when the chest is
        /// unknown. Once the menu loads, the top and side bars are hidden and the menu is set to
        /// return to the shop before it is shown as the main menu.
        /// </summary>
        private void OpenGacha(string chestId, GachaPrizesModel[] prizes)
        {
            ChestStaticModel chestStaticModel = _gameStaticModel.GetChest(chestId);
            string chestViewName = (chestStaticModel != null) ? chestStaticModel.view : CHEST_VIEW;

            _menuProvider.GetMenu<OpenGachaMenu>("OpenGachaMenu", (menu) =>
            {
                TopWidgetBar topBar = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
                topBar.Hide();

                SideWidgetBar sideBar = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
                sideBar.Hide();

                menu.SetPreviousCategoryId(_categoryId);
                menu.SetPreviousMenu(OpenGachaMenu.ePreviousMenu.SHOP_MENU);
                menu.SetChestViewName(chestViewName);
                menu.SetPrizes(prizes);
                menu.HideLootBoxesOwned();
                _menuController.ShowMainMenu(menu, true);
            });
        }

        /// <summary>
        /// Same handling as the in-app callback, using the in-game error texts and chest_id.
        /// </summary>
        private void OnInGamePurchaseFinished(zaltanix.coreserver.calls.inapp.CallInGame call)
        {
            WaitPopup popup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");

            popup.Hide();

            switch (call.result)
            {
                case CALL_RESULT_FAILED:
                    OnPurchaseError(Language.Get("ME_ERROR_INGAME_PURCHASE_TITLE", "MESSAGES"),
                        Language.Get("ME_ERROR_INGAME_PURCHASE_DESC", "MESSAGES"),
                        Language.Get("ME_ERROR_INGAME_PURCHASE_ACCEPT", "MESSAGES"));
                    break;
                case CALL_RESULT_CANCEL:
                    break;
                case CALL_RESULT_SUCCESS:
                    if (IsIngameChest())
                    {
                        _messageBus.Notify(new zaltanix.coreserver.calls.gachas.EventGachaCallSuccessful(call.prizes));
                        OpenGacha(inGameModel.chest_id, call.prizes);
                    }

                    break;
            }
        }

        /// <summary>
        /// Shared error popup for both purchase paths. No accept callback is attached.
        /// </summary>
        private void OnPurchaseError(string title, string description, string acceptText)
        {
            LabelPopup popup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
            popup.SetTitleText(title);
            popup.SetDescriptionText(description);
            popup.SetAcceptButtonText(acceptText);
            popup.SetAcceptButtonCallback(null);
            popup.Show();
        }
    }
}
