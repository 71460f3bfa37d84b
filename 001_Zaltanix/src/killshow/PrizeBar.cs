using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.corebase.user;
using zaltanix.ui;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// The bar of the player's resources over the box popups; SetInitialData shows the amounts the
    /// player holds now.
    /// </summary>
    public class PrizeBar : BasicMenu
    {
        public ResourceBar[] resourceBars;

        [Inject]
        private UserController _userController;

        public void SetInitialData()
        {
            foreach (ResourceBar resourceBar in resourceBars)
            {
                if (resourceBar.staticModel != null)
                {
                    resourceBar.quantityLabel.text = _userController.GetResourceAmount(resourceBar.staticModel.id).ToDotSeparated();
                }
            }
        }
    }
}
