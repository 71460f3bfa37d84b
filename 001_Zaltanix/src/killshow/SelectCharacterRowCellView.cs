/*
 * One scroller row holding a fixed array of character widgets. The scroller sets the click
 * callback and sorting order on the row first. Each SetCharacter call then copies those stored
 * values into the chosen widget and fills it with an owned or an unowned character, or hides it
 * when given null. Disabling the row hides every widget.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;

namespace zaltanix.killshow
{
    public class SelectCharacterRowCellView : MonoBehaviour, IEnhancedScrollerCellView
    {
        #region IEnhancedScrollerCellView Implementation
        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }
        public bool active { get; set; }
        public bool isInjected { get; set; }
        #endregion
        
        public Transform layoutTransform;
        public SelectCharacterWidget[] characterWidgets;

        private SelectCharacterWidget.OnSelectCharacterWidgetClick _clickCallback;
        private int _sortingOrder;
        
        
        public void SetClickCallback(SelectCharacterWidget.OnSelectCharacterWidgetClick clickCallback)
        {
            _clickCallback = clickCallback;
        }
        
        public void SetSortingOrder(int sortingOrder)
        {
            _sortingOrder = sortingOrder;
        }
        
        public void SetCharacterStaticModel(int widgetIndex, CharacterStaticModel staticModel)
        {
            // widgetIndex must lie within characterWidgets, or the indexer throws.
            var characterWidget = characterWidgets[widgetIndex];
            if (staticModel != null)
            {
                // Clearing the owned model first keeps a recycled widget from showing a character
                // from its previous row. With no model the widget draws the icon greyed and not
                // clickable.
                characterWidget.SetCharacterModel(null);
                characterWidget.SetCharacterStaticModel(staticModel);
                characterWidget.SetClickCallback(_clickCallback);
                characterWidget.SetSortingOrder(_sortingOrder);
                characterWidget.Show();
            }
            else
            {
                characterWidget.Hide();
            }
        }

        public void SetCharacterModel(int widgetIndex, CharacterModel model)
        {
            var characterWidget = characterWidgets[widgetIndex];
            if (model != null)
            {
                characterWidget.SetCharacterModel(model);
                characterWidget.SetClickCallback(_clickCallback);
                characterWidget.SetSortingOrder(_sortingOrder);
                characterWidget.Show();
            }
            else
            {
                characterWidget.Hide();
            }
        }

        public void RefreshCellView()
        {
            
        }

        private void OnDisable()
        {
            // Hiding each widget deselects and deactivates it, which also clears the widget's
            // models and callback.
            for (var i = 0; i < characterWidgets.Length; i++)
            {
                var characterWidget = characterWidgets[i];
                characterWidget.Hide();
            }
        }
    }
}
