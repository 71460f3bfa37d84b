/*
 * One scroller row holding a fixed array of CharacterWidget slots. The scroller fills each slot by
 * index with an owned or catalog character, or passes null to hide it. The click callback and
 * sorting order stored on the row are copied into a widget only when it is filled, so they must be
 * set before filling. Disabling the row hides every slot.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    public class CharacterRowCellView : MonoBehaviour, IEnhancedScrollerCellView
    {
        public Transform layoutTransform;
        public CharacterWidget[] characterWidgets;

        private CharacterWidget.OnCharacterWidgetClick _clickCallback;
        private int _sortingOrder;

        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }
        public bool active { get; set; }
        /// <summary>
        /// Set by the scroller after Zenject injects this row, and kept across recycling so
        /// injection happens once.
        /// </summary>
        public bool isInjected { get; set; }

        public void SetClickCallback(CharacterWidget.OnCharacterWidgetClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void SetSortingOrder(int sortingOrder)
        {
            _sortingOrder = sortingOrder;
        }

        public void SetCharacterStaticModel(int widgetIndex, CharacterStaticModel staticModel)
        {
            CharacterWidget widget = characterWidgets[widgetIndex];
            if (staticModel != null)
            {
                widget.SetCharacterStaticModel(staticModel);
                // Each filled widget gets the row's current callback and sorting order.
                widget.SetClickCallback(_clickCallback);
                widget.SetSortingOrder(_sortingOrder);
                widget.Show();
            }
            else
            {
                widget.Hide();
            }
        }

        public void SetCharacterModel(int widgetIndex, CharacterModel model)
        {
            CharacterWidget widget = characterWidgets[widgetIndex];
            // A null model hides the slot.
            if (model != null)
            {
                widget.SetCharacterModel(model);
                widget.SetClickCallback(_clickCallback);
                widget.SetSortingOrder(_sortingOrder);
                widget.Show();
            }
            else
            {
                widget.Hide();
            }
        }

        /// <summary>
        /// Left empty, because data reaches the widgets through the setters above.
        /// </summary>
        public void RefreshCellView()
        {

        }

        private void OnDisable()
        {
            // Hiding each widget also resets its name and removes any tutorial mask, so recycled
            // rows start plain.
            for (int i = 0; i < characterWidgets.Length; i++)
            {
                CharacterWidget widget = characterWidgets[i];
                widget.Hide();
            }
        }
    }
}
