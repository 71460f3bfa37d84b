/*
 * Shows an icon in a rarity-colored frame for either a card or a character, drawn with a gray
 * material when not unlocked. Callers set a card model or a character model and the unlocked flag
 * before Show. A non-null card model takes precedence, and otherwise the character model is used.
 * The frame's first material and the three rarity colors are captured once and shared by all
 * instances, so every unlocked widget restores that same material.
 */
using zaltanix.injection;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class UnlockArsenalWidget : MonoBehaviour
    {
        public Image frame;
        public Image icon;
        
        [Inject] private IAssetProvider _assetProvider;
        [Inject] private GameController _gameController; 
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject] private ColorLibrary _colorLibrary; 
        
        private static Material _originalUIMaterial;

        private static bool _isStaticInitialized;
        
        private static string[] rarityFrameColorKeys = {
            "unlockArsenalWidgetFrameCommon",
            "unlockArsenalWidgetFrameRare",
            "unlockArsenalWidgetFrameEpic",
        };

        /// <summary>
        /// Indexed by rarity, so a card or character rarity must be 0, 1 or 2.
        /// </summary>
        private static Color[] _rarityFrameColors = new Color[rarityFrameColorKeys.Length];
        
        public CardStaticModel cardStaticModel { get; private set; }
        public CharacterStaticModel characterStaticModel { get; private set; }
        public bool isUnlocked { get; private set; }

        public void SetCharacterStaticModel(CharacterStaticModel newStaticModel)
        {
            characterStaticModel = newStaticModel;
        }
        
        public void SetCardStaticModel(CardStaticModel newStaticModel)
        {
            cardStaticModel = newStaticModel;
        }
        
        public void SetIsUnlocked(bool newIsUnlocked)
        {
            this.isUnlocked = newIsUnlocked;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                // Taken from the first widget shown, before this Show can apply the gray material,
                // so it serves as the normal material for every widget.
                _originalUIMaterial = frame.material;
                for (var i = 0; i < rarityFrameColorKeys.Length; i++)
                {
                    _rarityFrameColors[i] = _colorLibrary.GetAssociatedColor(rarityFrameColorKeys[i]);
                }
                
            }

            if (isUnlocked)
            {
                frame.material = _originalUIMaterial;
                icon.material = _originalUIMaterial;
            }
            else
            {
                frame.material = _gameController.grayUIMaterial;
                icon.material = _gameController.grayUIMaterial;
            }
            
            
            if (cardStaticModel != null)
            {
                var skillModel = _gameStaticModel.GetSkill(cardStaticModel.id);
                // Card icons are found through the skill whose id is the card's id, with "_1x"
                // appended. Character icons use "_circle_2x" instead.
                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(skillModel.icon + "_1x");
                frame.color = _rarityFrameColors[cardStaticModel.rarity];
            }
            else
            {
                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(characterStaticModel.icon + "_circle_2x");
                frame.color = _rarityFrameColors[characterStaticModel.rarity];
            }
        }
        
        /// <summary>
        /// Clears both models so the next Show uses only what is set again. isUnlocked keeps its
        /// value.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
            cardStaticModel = null;
            characterStaticModel = null;
        }
    }
}
