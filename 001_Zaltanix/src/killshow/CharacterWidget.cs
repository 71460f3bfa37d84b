/*
 * Button tile for one character in the collection. A tile whose model is set and whose static
 * model is not a preview shows as unlocked: level, fragment progress and a rarity name colour,
 * with normal materials. Anything else shows the locked layout in grey. Colours and the original
 * material are cached in statics on the first Show of any instance. The "blaze" character
 * additionally gets a tutorial mask component. OnDisable clears the model, static model and
 * callback, so the tile must be filled again before each Show.
 */
using System;
using Zaltanix.Core.Game;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class CharacterWidget : BasicButton, IEnhancedScrollerCellView
    {
        public UnityEngine.UI.Image frame;
        public UnityEngine.UI.Image nameFrame;
        public UnityEngine.UI.Image levelFrame;
        public TMPro.TextMeshProUGUI levelLabel;

        public UnityEngine.UI.Slider fragmentsProgressBar;
        public UnityEngine.UI.Image fragmentsProgressBarForeground;
        public TMPro.TextMeshProUGUI fragmentsLabel;

        public UnityEngine.GameObject unlockedModeContainer;
        public UnityEngine.GameObject lockedModeContainer;
        public TMPro.TextMeshProUGUI lockedNameLabel;

        [Inject] private Zaltanix.Core.Game.AssetsProviders.IAssetProvider _assetProvider;
        [Inject] private ColorLibrary _colorLibrary;
        [Inject] private GameController _gameController;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;

        /// <summary>
        /// Indexed by rarity, and CharacterPrizeWidget uses it too. With three entries, valid
        /// rarities are 0 to 2.
        /// </summary>
        public static string[] rarityFrames = new string[] { "character_common_base_3x", "character_rare_base_3x", "character_rare_epic_3x" };
        /// <summary>
        /// Same rarity order as rarityFrames.
        /// </summary>
        public static string[] rarityNameFrameColorKeys = new string[] { "characterNameFrameCommon", "characterNameFrameRare", "characterNameFrameEpic" };

        private static Color[] _rarityNameFrameColors = new Color[rarityNameFrameColorKeys.Length];
        private static Color _levelFrameUpgradeColor;
        private static Color _levelFrameDefaultColor;
        private static Color _labelUpgradeColor;
        private static Color _labelDefaultColor;
        private static Color _fragmentsProgressBarUpgradeColor;
        private static Color _fragmentsProgressBarDefaultColor;
        /// <summary>
        /// Captured from the frame of the first tile ever shown and shared by all tiles to restore
        /// them after greying.
        /// </summary>
        private static Material _originalUIMaterial;

        private OnCharacterWidgetClick _clickCallback;
        private int _sortingOrder;
        private static bool _isStaticInitialized = false;

        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }
        public bool active { get; set; }

        public CharacterModel model { get; private set; }
        public CharacterStaticModel staticModel { get; private set; }

        /// <summary>
        /// Treated as injected once the asset provider field has been filled.
        /// </summary>
        public bool isInjected
        {
            get
            {
                return this._assetProvider != null;
            }
        }

        public void SetSortingOrder(int sortingOrder)
        {
            this._sortingOrder = sortingOrder;
        }

        public void SetClickCallback(OnCharacterWidgetClick clickCallback)
        {
            this._clickCallback = clickCallback;
        }

        public void SetCharacterStaticModel(CharacterStaticModel newStaticModel)
        {
            staticModel = newStaticModel;
        }

        public void SetCharacterModel(CharacterModel newModel)
        {
            model = newModel;
            // Setting an owned model also sets its static model, which Show reads for the icon,
            // name and rarity.
            SetCharacterStaticModel(model.staticModel);
        }

        public void Show()
        {
            gameObject.SetActive(true);

            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;

                _levelFrameUpgradeColor = _colorLibrary.GetAssociatedColor("characterLevelFrameUpgrade");
                _labelUpgradeColor = _colorLibrary.GetAssociatedColor("characterFragmentsLabelUpgrade");
                _fragmentsProgressBarUpgradeColor = _colorLibrary.GetAssociatedColor("characterFragmentsProgressBarUpgrade");

                _levelFrameDefaultColor = _colorLibrary.GetAssociatedColor("characterLevelFrameDefault");
                _labelDefaultColor = _colorLibrary.GetAssociatedColor("characterFragmentsLabelDefault");
                _fragmentsProgressBarDefaultColor = _colorLibrary.GetAssociatedColor("characterFragmentsProgressBarDefault");

                for (int i = 0; i < rarityNameFrameColorKeys.Length; i++)
                {
                    _rarityNameFrameColors[i] = _colorLibrary.GetAssociatedColor(rarityNameFrameColorKeys[i]);
                }

                // Captured before any grey material is applied on this first Show.
                _originalUIMaterial = this.frame.material;
            }

            this.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(this.staticModel.icon + "_3x");
            // The unlocked and locked layouts both show the same localized name.
            this.label.text = this.lockedNameLabel.text = Language.Get(this.staticModel.name, "CHARACTERS");

            int rarity = this.staticModel.rarity;
            if (this.model != null && !this.staticModel.is_preview)
            {
                this.nameFrame.color = _rarityNameFrameColors[rarity];
                this.frame.material = _originalUIMaterial;
                this.icon.material = _originalUIMaterial;
                // Level is stored from zero, so Level 0 is shown as "1".
                this.levelLabel.text = (this.model.Level + 1).ToString();

                this.unlockedModeContainer.SetActive(true);
                this.lockedModeContainer.SetActive(false);
                this.InitFragments();
                this.button.interactable = true;
            }
            else
            {
                this.frame.material = this._gameController.grayUIMaterial;
                this.icon.material = this._gameController.grayUIMaterial;

                this.unlockedModeContainer.SetActive(false);
                this.lockedModeContainer.SetActive(true);
                // Locked tiles stay clickable so preview characters can show their notice in
                // OnButtonClick.
                this.button.interactable = true;
            }
            // The rarity frame sprite is applied in both layouts.
            this.frame.sprite = _assetProvider.ProvideResourceByName<Sprite>(rarityFrames[rarity]);

            MaskedTutorialWidget maskedTutorialWidget = GetComponent<MaskedTutorialWidget>();
            // Only an owned "blaze" character becomes the tutorial target.
            if (this.model != null && this.model.TemplateId.Equals("blaze"))
            {
                this.gameObject.name = "TUTORIAL_BLAZE";

                if (maskedTutorialWidget == null)
                {
                    this.gameObject.AddComponent<MaskedTutorialWidget>();
                }

                // Fetched again because it is null when just added above.
                maskedTutorialWidget = GetComponent<MaskedTutorialWidget>();
                // The mask covers exactly this tile's rect.
                maskedTutorialWidget.rectToMask = this.transform.rectTransform();
                maskedTutorialWidget.typeWidget = TYPE_MASKED_WIDGET.BLAZE_WIDGET;
                maskedTutorialWidget.focusMode = TYPE_FOCUS_MODE.WHITE_HAND;
                maskedTutorialWidget.blackMaskEnable = true;
            }
            else
            {
                this.gameObject.name = "CharacterWidget";

                // Recycled tiles that no longer show "blaze" drop any tutorial mask they had.
                if (maskedTutorialWidget != null)
                {
                    Destroy(maskedTutorialWidget);
                }
            }
        }

        public void Hide()
        {
            // Resets the tutorial name so a hidden tile is not found as the tutorial target.
            this.gameObject.name = "CharacterWidget";

            MaskedTutorialWidget maskedTutorialWidget = GetComponent<MaskedTutorialWidget>();
            if (maskedTutorialWidget != null)
            {
                Destroy(maskedTutorialWidget);
            }

            gameObject.SetActive(false);
        }

        void InitFragments()
        {
            // Indexes the requirements for the next level. Out-of-range values are clamped to the
            // last entry; with 3 entries and Level 5, index 6 becomes 2.
            int level = this.model.Level + 1;

            string itemTemplateId = this.staticModel.EvolutionItems[Mathf.Clamp(level, 0, this.staticModel.EvolutionItems.Length - 1)];
            int quantity = this._gameDynamicModel.GetItemQuantity(itemTemplateId);
            int maxQuantity = this.staticModel.EvolutionQuantity[Mathf.Clamp(level, 0, this.staticModel.EvolutionQuantity.Length - 1)];
            this.fragmentsLabel.text = quantity.ToString() + "/" + maxQuantity.ToString();
            // The float cast avoids integer division. With 7 of 10 fragments the fill is 0.7 and
            // default colours are used; at 10 of 10 or more it reaches 1 and the upgrade colours
            // apply.
            float fill = quantity / (float)maxQuantity;
            this.fragmentsProgressBar.value = fill;
            if (fill >= 1)
            {
                this.levelFrame.color = _levelFrameUpgradeColor;
                this.fragmentsLabel.color = _labelUpgradeColor;
                this.levelLabel.color = _labelUpgradeColor;
                this.fragmentsProgressBarForeground.color = _fragmentsProgressBarUpgradeColor;
            }
            else
            {
                this.levelFrame.color = _levelFrameDefaultColor;
                this.fragmentsLabel.color = _labelDefaultColor;
                this.levelLabel.color = _labelDefaultColor;
                this.fragmentsProgressBarForeground.color = _fragmentsProgressBarDefaultColor;
            }
        }

        private void OnDisable()
        {
            // Cleared whenever the tile is disabled, including when its row is recycled.
            this.staticModel = null;
            this.model = null;
            this._clickCallback = null;
        }

        public void RefreshCellView()
        {

        }

        #region On Click

        public void OnButtonClick()
        {
            // Preview characters show a notice for 3.5 seconds, and the callback is not called.
            if (this.staticModel.is_preview)
            {
                var message = Language.Get("BU_CHARACTER_SOON_ERROR_LOCKED", "BUILDER");
                DoozyUI.UIManager.ShowNotification("Notification-KillShow", 3.5f, false, message);
                return;
            }

            if (this._clickCallback != null)
            {
                this._clickCallback(this);
            }
        }
        #endregion

        #region Delegates

        /// <summary>
        /// The callback receives the clicked tile, which lets callers read its model or static
        /// model.
        /// </summary>
        public delegate void OnCharacterWidgetClick(CharacterWidget cellView);

        #endregion
    }
}
