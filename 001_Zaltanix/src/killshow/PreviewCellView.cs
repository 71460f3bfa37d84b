/*
 * Selectable cell reused by the preview scrollers to show a character, a card or an action type. A
 * scroller sets the click callback and one model, then calls Show. Show reads the shared colors
 * once, builds this view's frame color tweens once, and fills the icon and label. Character is
 * checked before card, and an action is shown when neither static model is set. A character or
 * card cell appears selected when it matches the local character's template or arsenal. OnDisable
 * clears the models and callback, so a recycled view must be set up again before Show.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using Zenject;
using EnhancedUI.EnhancedScroller;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;

namespace zaltanix.killshow
{
    public class PreviewCellView : RadioButton, IEnhancedScrollerCellView
    {
        public delegate void OnPreviewCellViewClick(PreviewCellView cellView);

        public UnityEngine.UI.Image frame;

        [Inject]
        private IAssetProvider _assetProvider;

        [Inject]
        private InputSystem _inputSystem;

        [Inject]
        private ColorLibrary _colorLibrary;

        [Inject]
        private GameStaticModel _gameStaticModel;

        private const float TWEEN_DURATION = 0.1f;

        /// <summary>
        /// Shared by all cells: the library colors are read on the first Show of any cell.
        /// </summary>
        private static bool _isStaticInitialized = false;
        private static Color _selectedColor;
        private static Color _deselectedColor;

        private OnPreviewCellViewClick _clickCallback;

        /// <summary>
        /// Per view: the frame tweens are created on this view's first Show and then kept.
        /// </summary>
        private bool _isInitialized = false;

        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }
        public bool active { get; set; }
        public bool isInjected { get; set; }

        public CharacterModel characterModel { get; private set; }
        public CharacterStaticModel characterStaticModel { get; private set; }

        public CardModel cardModel { get; private set; }
        public CardStaticModel cardStaticModel { get; private set; }

        public ActionModel.eType actionType { get; private set; }

        public void SetClickCallback(OnPreviewCellViewClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void SetCharacterStaticModel(CharacterStaticModel newStaticModel)
        {
            characterStaticModel = newStaticModel;
        }

        /// <summary>
        /// Also fills the static model from the dynamic one; passing null leaves any earlier static
        /// model in place.
        /// </summary>
        public void SetCharacterModel(CharacterModel newModel)
        {
            characterModel = newModel;

            if (characterModel != null)
            {
                SetCharacterStaticModel(characterModel.staticModel);
            }
        }

        public void SetCardStaticModel(CardStaticModel newStaticModel)
        {
            cardStaticModel = newStaticModel;
        }

        public void SetCardModel(CardModel newModel)
        {
            cardModel = newModel;

            if (cardModel != null)
            {
                SetCardStaticModel(cardModel.staticModel);
            }
        }

        public void SetActionType(ActionModel.eType newActionType)
        {
            actionType = newActionType;
        }

        public void Show()
        {
            gameObject.SetActive(true);

            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;

                _selectedColor = _colorLibrary.GetAssociatedColor("selectCharacterWidgetSelected");
                _deselectedColor = _colorLibrary.GetAssociatedColor("selectCharacterWidgetDeselected");
            }

            if (!_isInitialized)
            {
                _isInitialized = true;

                // Created paused with auto-kill off, so the tweens survive completion and stay
                // reusable for later selection changes.
                Tweener frameTweenTemp = frame.DOColor(_selectedColor, TWEEN_DURATION);
                frameTweenTemp.Pause();
                frameTweenTemp.SetAutoKill(false);
                SetSelectedTween(frameTweenTemp);

                frameTweenTemp = frame.DOColor(_deselectedColor, TWEEN_DURATION);
                frameTweenTemp.Pause();
                frameTweenTemp.SetAutoKill(false);
                SetDeselectedTween(frameTweenTemp);
            }

            // Update visual representation
            if (characterStaticModel != null)
            {
                // has a character
                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(characterStaticModel.icon + "_3x");
                // The label comes from the CHARACTERS language table, and the icon resource name
                // gets a _3x suffix.
                label.text = label.text = Language.Get(characterStaticModel.name, "CHARACTERS");
                icon.gameObject.SetActive(true);

                // Selected when the local character's template id equals this entry's id, so the
                // character currently played shows as selected.
                if (_inputSystem.localCharacter.model.TemplateId == characterStaticModel.id)
                {
                    Select();
                }
                else
                {
                    Deselect();
                }
            }
            else if (cardStaticModel != null)
            {
                // has a card
                SkillStaticModel skillStaticModel = _gameStaticModel.GetSkill(cardStaticModel.id);
                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(skillStaticModel.icon + "_3x");
                // Card cells take their icon and name from the skill looked up by the card's id,
                // using the ARSENAL table.
                label.text = label.text = Language.Get(skillStaticModel.name, "ARSENAL");
                icon.gameObject.SetActive(true);

                // Selected when the local character's arsenal already contains this card id.
                if (_inputSystem.localCharacter.model.dynamicModel.arsenal.Contains(cardStaticModel.id))
                {
                    Select();
                }
                else
                {
                    Deselect();
                }
            }
            else
            {
                // has to be action
                icon.gameObject.SetActive(false);
                // Action cells hide the icon and show the enum name as their text.
                label.gameObject.SetActive(true);
                label.text = actionType.ToString();
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Clears the models and callback that a scroller sets, so a recycled view cannot keep a
        /// previous row's data or click target.
        /// </summary>
        private void OnDisable()
        {
            characterStaticModel = null;
            characterModel = null;
            cardStaticModel = null;
            cardModel = null;
            _clickCallback = null;
        }

        public void RefreshCellView()
        {

        }

        /// <summary>
        /// Clicking the already selected cell does nothing; otherwise the callback, if one is set,
        /// receives this cell.
        /// </summary>
        public void OnButtonClick()
        {
            if (isSelected)
                return;

            if (_clickCallback != null)
            {
                _clickCallback(this);
            }
        }
    }
}
