/*
 * Runs the shop menu's category tabs. A category's id is its button's index, category 3 shows the
 * incremental flash-sale character widgets, and every other category fills the column widgets.
 * Callers may set the opening category before showing, and hiding resets it to 3. Flash sales are
 * looked up by template id "1", "2" and so on, matching widget index plus one. On hide, any shown
 * sale that has ended triggers a server refresh. The characters tab badge counts sales whose start
 * time differs from SideWidgetBar's cached times.
 */
using UnityEngine;
using zaltanix.coreserver.calls;
using zaltanix.corebase;
using Zenject;
using Zaltanix.Messaging;
using Zaltanix.Kernel;
using zaltanix.coreserver.controllers;

namespace zaltanix.killshow
{
    public class ShopMenu : KillShowBasicMenu
    {
        public ShopCategoryButton[] shopCategoryButtons;
        public ShopColumnWidget[] shopColumnWidgets;
        public ShopCharacterItemWidget[] shopCharacterItemWidgets;
        public GameObject itemsMaskObject;
        public GameObject characterItemsMaskObject;
        public ShopCategoryButton charactersButton;

        [Inject]
        private GameStaticModel _gameStaticModel;
        
        [Inject]
        private IncrementalFlashSalesWarehouse _incrementalFlashSalesWarehouse;
        
        [Inject]
        private DiContainer _zenject;

        [Inject]
        private ServerTimeController _serverTimeController;
        
        [Inject]
        private IMessageBusGlobalSubscriber _messageBus;
        
        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;

        private ShopCategoryButton _selectedCategoryButton;
        
        public const int GEMS_CATEGORY = 0;
        public const int GOLD_CATEGORY = 1;
        public const int DEFAULT_CATEGORY = 3;
        
        /// <summary>
        /// Index into shopCategoryButtons that opens first. It must be a valid index for that
        /// array.
        /// </summary>
        private int _initialCategory = DEFAULT_CATEGORY;

        public void SetInitialCategory(int newInitialCategory)
        {
            _initialCategory = newInitialCategory;
        }

        public void OnInAnimationStart()
        {
            SideWidgetBar sideWidgetBarWidget = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
            sideWidgetBarWidget.SelectButton(SideWidgetBar.eButtonType.SHOP);

            for (int ii = 0; ii < shopCategoryButtons.Length; ii++)
            {
                ShopCategoryButton shopCategoryButton = shopCategoryButtons[ii];
                shopCategoryButton.SetNotification(0);
                shopCategoryButton.SetClickCallback(OnShopCategoryButtonClick);
                // Category ids come from array order, so reordering the buttons changes what each
                // one shows.
                shopCategoryButton.SetCategoryId(ii);
                shopCategoryButton.Show();
                // The opening button is left as it is here. It is selected through Refresh below.
                if (ii != _initialCategory)
                {
                    shopCategoryButton.Deselect();
                }
            }

            // Clearing the selection stops OnShopCategoryButtonClick from treating the opening
            // button as already selected and skipping the refresh.
            _selectedCategoryButton = null;
            
            Refresh();
        }

        public void Refresh()
        {
            // If this button is already selected the click returns early, and only the badge count
            // updates.
            OnShopCategoryButtonClick(shopCategoryButtons[_initialCategory]);
            SetNumberNewIncrementFlashSales();
        }

        public void OnOutAnimationStart()
        {
            bool shouldRefresh = false;
            for (int ii = 0; ii < shopCharacterItemWidgets.Length; ii++)
            {
                // Widget 0 maps to sale template "1", widget 1 to "2", and so on.
                string incrementalFlashSaleTemplateId = (ii + 1).ToString();
                IncrementalFlashSaleModel incrementalFlashSaleModel =
                    _incrementalFlashSalesWarehouse.Find(incrementalFlashSaleTemplateId);
                if (incrementalFlashSaleModel == null || !incrementalFlashSaleModel.dynamicModel.show)
                {
                    continue;
                }
                // A sale whose end date is not after server time counts as ended, and one ended
                // sale is enough to request a refresh.
                if (incrementalFlashSaleModel.GetEndDate().Subtract(_serverTimeController.GetServerTime()).TotalSeconds <= 0)
                {
                    shouldRefresh = true;
                    break;
                }
            }
            if (shouldRefresh)
            {
                CallIncrementalFlashSalesRefresh callIncrementalFlashSalesRefresh =
                    _zenject.Resolve<CallIncrementalFlashSalesRefresh>();
                callIncrementalFlashSalesRefresh.Call(callObject =>
                {
                    // The refresh reply redraws the character widgets only while the items mask is
                    // active in the hierarchy. Failures are ignored.
                    if (itemsMaskObject.gameObject.activeInHierarchy)
                    {
                        RefreshShopCharacterItemWidgets();
                    }
                }, callObject =>
                {
                    
                });
            }

            // Resets the opening category so the next show uses the default unless
            // SetInitialCategory is called again.
            _initialCategory = 3;
        }

        public void SetNumberNewIncrementFlashSales()
        {
            if (SideWidgetBar.incrementalFlashSaleStartTimes != null && SideWidgetBar.incrementalFlashSaleStartTimes.Length > 0)
            {
                // Compares each sale's current start time with the cached time at the same index.
                // Cached [100, 200] against current [100, 250] gives 1. The cached array needs at
                // least as many entries as the player has sales.
                int[] cachedIncrementalFlashSaleStarTimes = SideWidgetBar.incrementalFlashSaleStartTimes;
            
                int numIncrementalFlashSales = _gameDynamicModel.incrementalFlashSales.Count;
                int numNewIncrementalFlashSales = 0;
                for (int ii = 0; ii < numIncrementalFlashSales; ii++)
                {
                    string incrementalFlashSaleTemplateId = (ii + 1).ToString();
                    IncrementalFlashSaleModel incrementalFlashSaleModel =
                        _incrementalFlashSalesWarehouse.Find(incrementalFlashSaleTemplateId);
                    if (incrementalFlashSaleModel.dynamicModel.startTime != cachedIncrementalFlashSaleStarTimes[ii])
                    {
                        numNewIncrementalFlashSales++;
                    }
                }
            
                charactersButton.SetNotification(numNewIncrementalFlashSales);
            }
            else
            {
                // With no cached times, every sale counts as new.
                int numNewIncrementalFlashSales = _gameDynamicModel.incrementalFlashSales.Count;
                charactersButton.SetNotification(numNewIncrementalFlashSales);
            }
        }

        private void RefreshShopCharacterItemWidgets()
        {
            for (int ii = 0; ii < shopCharacterItemWidgets.Length; ii++)
            {
                ShopCharacterItemWidget shopCharacterItemWidget = shopCharacterItemWidgets[ii];

                string incrementalFlashSaleTemplateId = (ii + 1).ToString();
                IncrementalFlashSaleModel incrementalFlashSaleModel =
                    _incrementalFlashSalesWarehouse.Find(incrementalFlashSaleTemplateId);
                IncrementalFlashSaleDynamicModel incrementalFlashSaleDynamicModel =
                    _gameDynamicModel.GetIncrementalFlashSale(ii + 1);
                // Needs a selected category button, so it runs only after a category has been
                // clicked.
                shopCharacterItemWidget.SetCategoryId(_selectedCategoryButton.categoryId);
                shopCharacterItemWidget.SetIncrementalFlashSaleModel(incrementalFlashSaleModel);

                shopCharacterItemWidget.Show();
            }
        }

        public void OnShopCategoryButtonClick(ShopCategoryButton button)
        {
            // Clicking the selected tab again does nothing.
            if (button == _selectedCategoryButton)
            {
                return;
            }

            if (_selectedCategoryButton != null)
            {
                _selectedCategoryButton.Deselect();
            }

            _selectedCategoryButton = button;
            _selectedCategoryButton.Select();

            int categoryId = _selectedCategoryButton.categoryId;
            // Category 3 swaps to the character mask and publishes an event, so listeners can
            // update the new flash-sale count.
            if (categoryId == 3)
            {
                RefreshShopCharacterItemWidgets();
                itemsMaskObject.gameObject.SetActive(false);
                characterItemsMaskObject.gameObject.SetActive(true);
                _messageBus.Notify(new EventNewIncrementalFlashSaleNumber());
            }
            else
            {
                for (int column = 0; column < shopColumnWidgets.Length; column++)
                {
                    ShopColumnWidget shopColumnWidget = shopColumnWidgets[column];
                    // Each column gets the category and its own index to pick what it shows.
                    shopColumnWidget.SetCategoryId(categoryId);
                    shopColumnWidget.SetColumnIndex(column);
                    shopColumnWidget.Show();
                }
                itemsMaskObject.gameObject.SetActive(true);
                characterItemsMaskObject.gameObject.SetActive(false);
            }
        }
    }
}
