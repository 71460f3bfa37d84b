/*
 * Fills one column of a category's shop grid. Items of the category are counted in the static
 * model's order, in-apps first and then in-games. Items that belong to earlier columns are
 * skipped, and this column's fixed set of item widgets is filled with the next ones. Any widgets
 * left over are hidden. The category id and column index must be set before Show.
 */
using Zenject;
using UnityEngine;
using zaltanix.ui;
using zaltanix.inapp;

namespace zaltanix.killshow {
    public class ShopColumnWidget : MonoBehaviour {

        public ShopItemWidget[] shopItemWidgets;


        public int categoryId { get; private set; }

        public int columnIndex { get; private set; }



        [Inject]
        private GameStaticModel _gameStaticModel;

        public void SetCategoryId(int newCategoryId) {
            this.categoryId = newCategoryId;
        }

        public void SetColumnIndex(int newColumnIndex) {
            this.columnIndex = newColumnIndex;
        }

        public void Show() {
            gameObject.SetActive(true);

            // Index of the first matching item for this column. For example, with 3 widgets,
            // column 2 skips the first 6 matching items and shows items 7 to 9.
            var firstShowIndex = columnIndex * shopItemWidgets.Length;
            var categoryShopItemCount = 0;
            // categoryShopItemCount runs on across both loops, so in-games are numbered after
            // in-apps. With 4 in-apps and 3 widgets, column 1 shows the fourth in-app and the
            // first two in-games.
            var showCount = 0;

            //Show inapps
            foreach(var key in _gameStaticModel.InApps) {
                var inAppStaticModel = (InAppStaticModel)_gameStaticModel.GetInApp(key);

                if(inAppStaticModel.category_id != categoryId) {
                    continue;
                }

                categoryShopItemCount++;

                //Skip previous ones that should come before current column
                if (categoryShopItemCount <= firstShowIndex) {
                    continue;
                }

                //Stop when there are no more free shopItemWidget cells to display items on
                if(showCount >= shopItemWidgets.Length) {
                    // This leaves only the in-app loop. The in-game loop then stops at its first
                    // matching item past the skip point, because every widget is already used.
                    break;
                }

                var shopItemWidget = shopItemWidgets[showCount];

                shopItemWidget.SetCategoryId(categoryId);
                // Each widget is given exactly one model, with the other set to null, so a widget
                // that last showed an in-game item keeps no in-game model.
                shopItemWidget.SetInGameModel(null);
                shopItemWidget.SetInAppModel(inAppStaticModel);
                shopItemWidget.Show();

                showCount++;
            }

            //Show ingames
            foreach(var key in _gameStaticModel.InGames) {                                
                var inGameStaticModel = (InGameStaticModel)_gameStaticModel.GetInGame(key);

                if (inGameStaticModel.category_id != categoryId) {
                    continue;
                }

                categoryShopItemCount++;

                //Skip previous ones that should come before current column
                if (categoryShopItemCount <= firstShowIndex) {
                    continue;
                }

                //Stop when there are no more free shopItemWidget cells to display items on
                if (showCount >= shopItemWidgets.Length) {
                    break;
                }

                var shopItemWidget = shopItemWidgets[showCount];

                shopItemWidget.SetCategoryId(categoryId);
                shopItemWidget.SetInAppModel(null);
                shopItemWidget.SetInGameModel(inGameStaticModel);
                shopItemWidget.Show();

                showCount++;
            }

            // Widgets beyond the number filled are hidden. For example, if 2 of 3 were filled,
            // widget index 2 is hidden.
            for (var i = showCount; i < shopItemWidgets.Length; ++i) {
                var shopItemWidget = shopItemWidgets[i];
                shopItemWidget.Hide();
            }
        }

        public void Hide() {
            gameObject.SetActive(false);

            // Every item widget is hidden along with the column.
            for (var i = 0; i < shopItemWidgets.Length; ++i) {
                var shopItemWidget = shopItemWidgets[i];
                shopItemWidget.Hide();
            }
        }

    }
}
