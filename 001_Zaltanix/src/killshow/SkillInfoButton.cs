/*
 * A radio button for one skill. Its first Show builds paused select and deselect sequences that
 * only toggle a highlight object. Each Show loads the skill icon, and pointer presses are passed
 * to a registered callback. OnDisable drops the model and callback, so both must be set again
 * before the next Show.
 */
using Zaltanix.Core.Game.AssetsProviders;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class SkillInfoButton : RadioButton
    {
        public GameObject selectedEffect;

        [Inject]
        private IAssetProvider _assetProvider;

        private bool _isInitialized;

        /// <summary>
        /// isPointerDown is true for a press and false for a release of the same button.
        /// </summary>
        public delegate void OnSkillInfoButtonClick(SkillInfoButton button, bool isPointerDown);

        private OnSkillInfoButtonClick _clickCallback;

        public SkillModel model { get; private set; }

        public void SetClickCallback(OnSkillInfoButtonClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void SetSkillModel(SkillModel newModel)
        {
            model = newModel;
        }

        public void Show()
        {
            gameObject.SetActive(true);

            if (!_isInitialized)
            {
                _isInitialized = true;
                // The sequences only hold callbacks. They are kept paused and alive so the base
                // class can replay them on each selection change.
                Sequence selectedTween = DOTween.Sequence();
                selectedTween.AppendCallback(() => { selectedEffect.SetActive(true); });
                selectedTween.Pause();
                selectedTween.SetAutoKill(false);
                SetSelectedTween(selectedTween);
                Sequence deselectedTween = DOTween.Sequence();
                deselectedTween.AppendCallback(() => { selectedEffect.SetActive(false); });
                deselectedTween.Pause();
                deselectedTween.SetAutoKill(false);
                SetDeselectedTween(deselectedTween);
            }

            // The icon is replaced only when the static model names one; otherwise the previous
            // sprite stays.
            if (model.staticModel.icon != null)
            {
                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(model.staticModel.icon);
            }

            // Each Show starts with the highlight off.
            selectedEffect.SetActive(false);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private new void OnDisable()
        {
            model = null;
            _clickCallback = null;
        }

        /// <summary>
        /// Presses with no callback set, such as after OnDisable, are ignored; the same holds for
        /// OnButtonPointerUp.
        /// </summary>
        public void OnButtonPointerDown()
        {
            if (_clickCallback != null)
            {
                _clickCallback(this, true);
            }
        }

        public void OnButtonPointerUp()
        {
            if (_clickCallback != null)
            {
                _clickCallback(this, false);
            }
        }
    }
}
