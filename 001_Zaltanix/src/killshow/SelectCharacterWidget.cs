/*
 * A radio-button cell for one character that shows its icon and enables the button only for an
 * owned, non-preview character, drawing the others with a grey material. The row view sets the
 * model, callback and sorting order and then calls Show. Show builds the selection colour tweens
 * once per widget and reads the shared colours and material once for all widgets. Disabling the
 * widget clears its models and callback, and a click passes the widget to that callback.
 */
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;

namespace zaltanix.killshow
{
    public class SelectCharacterWidget : RadioButton, IEnhancedScrollerCellView
    {
        public delegate void OnSelectCharacterWidgetClick(SelectCharacterWidget cellView);
        
        public UnityEngine.UI.Image frame;
        
        [Inject]
        private IAssetProvider _assetProvider;
        [Inject]
        private ColorLibrary _colorLibrary;
        [Inject]
        private GameController _gameController;
        
        public CharacterModel model { get; private set; }
        public CharacterStaticModel staticModel { get; private set; }
        
        
        #region IEnhancedScrollerCellView Implementation
        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }
        public bool active { get; set; }
        /// <summary>
        /// Treated as injected once the asset provider field has been filled.
        /// </summary>
        public bool isInjected { get { return _assetProvider != null; } }
        #endregion
        
        private const float TWEEN_DURATION = .1f;

        /// <summary>
        /// Shared by every instance: the colours and the frame material of the first widget shown
        /// are kept for all later ones.
        /// </summary>
        private static bool _isStaticInitialized;
        private static Color _selectedColor;
        private static Color _deselectedColor;
        private static Material _originalUIMaterial;
        private OnSelectCharacterWidgetClick _clickCallback;
        private int _sortingOrder;
        private bool _isInitialized;
        
        
        public void SetSortingOrder(int sortingOrder)
        {
            _sortingOrder = sortingOrder;
        }
        
        public void SetClickCallback(OnSelectCharacterWidgetClick clickCallback)
        {
            _clickCallback = clickCallback;
        }
        
        public void SetCharacterStaticModel(CharacterStaticModel newStaticModel)
        {
            staticModel = newStaticModel;
        }

        public void SetCharacterModel(CharacterModel newModel)
        {
            model = newModel;
            // Passing null clears only the owned model. The static model stays as it was, and that
            // is what Show displays.
            if (model != null)
            {
                SetCharacterStaticModel(model.staticModel);
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _selectedColor = _colorLibrary.GetAssociatedColor("selectCharacterWidgetSelected");
                _deselectedColor = _colorLibrary.GetAssociatedColor("selectCharacterWidgetDeselected");
                _originalUIMaterial = frame.material;
            }
            if (!_isInitialized)
            {
                _isInitialized = true;
                Tweener selectedTween = frame.DOColor(_selectedColor, TWEEN_DURATION);
                selectedTween.Pause(); //Auto kill has to be set to false to reuse the tween, and in order to something can change, it needs pausing
                // The tween is built once, paused and kept alive so the base radio button can
                // replay it on every selection change, fading the frame colour over 0.1 seconds.
                selectedTween.SetAutoKill(false);
                SetSelectedTween(selectedTween);

                Tweener deselectedTween = frame.DOColor(_deselectedColor, TWEEN_DURATION);
                deselectedTween.Pause(); //Auto kill has to be set to false to reuse the tween, and in order to something can change, it needs pausing
                deselectedTween.SetAutoKill(false);
                SetDeselectedTween(deselectedTween);
            }
            // staticModel must be set before Show. The sprite name is the icon name plus "_2x".
            if (staticModel.icon != null)
            {
                icon.sprite = 
                    _assetProvider.ProvideResourceByName<Sprite>(staticModel.icon + "_2x");
            }
            // Unless the character is owned and not a preview, the icon is greyed and the button
            // disabled.
            if (model != null && !staticModel.is_preview)
            {
                icon.material = _originalUIMaterial;
                button.interactable = true;
            }
            else
            {
                icon.material = _gameController.grayUIMaterial;
                button.interactable = false;
            }
        }
        
        public void Hide()
        {
            // Deselecting before deactivating leaves the widget unselected when it is reused.
            // Deactivating then runs OnDisable.
            Deselect();
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            staticModel = null;
            model = null;
            _clickCallback = null;
        }
        
        public void RefreshCellView()
        {
        }

        public void OnButtonClick()
        {
            _clickCallback?.Invoke(this);
        }
    }
}
