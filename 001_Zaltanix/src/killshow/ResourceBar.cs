/*
 * Shows a counter for one resource. The static model must be set before Show, which loads the
 * resource's icon and subscribes to the local player's quantity so the label follows every change.
 * Hide unsubscribes and clears the handle. The buy button opens the shop on this bar's category.
 */
namespace zaltanix.killshow
{
    using Zaltanix.Core.Game.AssetsProviders;
    using Zaltanix.Core.Game.Utils;
    using Zaltanix.Core.Game.Utils.ExtensionMethods;
    using zaltanix.corebase.user;
    using zaltanix.ui;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    public class ResourceBar : MonoBehaviour
    {
        public Image         icon;
        public TextMeshProUGUI       quantityLabel;
        public BasicButton    buyButton;
        /// <summary>
        /// Category passed to ShopMenu.SetInitialCategory when the shop is opened from this bar.
        /// </summary>
        public int categoryId;
        
        [Inject] private UserController  _userController;
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject] private IAssetProvider  _assetProvider;
        [Inject] private MenuProvider    _menuProvider;
        [Inject] private MenuController  _menuController;
        
        public zaltanix.resources.ResourceStaticModel staticModel { get; private set; }

        private System.IDisposable _subscription;
        
        public void SetStaticModel(zaltanix.resources.ResourceStaticModel newStaticModel)
        {
            staticModel = newStaticModel;
        }
        
        public void Show()
        {
            gameObject.SetActive(true);
            
            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(staticModel.icon);
            
            // Each reported quantity rewrites the label.
            _subscription = _userController.SubscribeLocal(staticModel.id, (int quantity) =>
            {
                quantityLabel.text = quantity.ToDotSeparated();
            });
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            
            // The null check lets Hide run before any Show, or twice in a row.
            if (_subscription != null)
            {
                _userController.UnSubscribeLocal(_subscription);
                _subscription = null;
            }
        }

        public void OnBuyButtonClick()
        {
            sound.SoundData.ClickSound();
            
            GoToShopMenu();
        }

        public void GoToShopMenu()
        {
            _menuProvider.GetMenu("ShopMenu", (ShopMenu menu) => {
                menu.SetInitialCategory(categoryId);
                
                // A shop that is already visible only refreshes to show the new category;
                // otherwise it is shown as the main menu.
                if (menu.isVisible)
                {
                    menu.Refresh();
                }
                else
                    _menuController.ShowMainMenu(menu, true);
            });
        }
    }
}
