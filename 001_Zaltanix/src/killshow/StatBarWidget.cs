/*
 * Displays a stat as an icon, a name and a row of tier images that SetTier colors as filled or
 * empty.
 */
using Zaltanix.Core.Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class StatBarWidget : MonoBehaviour
    {
        public Image icon;
        public TextMeshProUGUI nameLabel;
        public Image[] tiers;
        
        [Inject] private ColorLibrary _colorLibrary;

        /// <summary>
        /// Static, so the first bar to call SetTier reads both colors from the color library once,
        /// and every bar shares them.
        /// </summary>
        private static Color _tierEmptyColor;
        private static Color _tierFilledColor;
        private static bool _isStaticInitialized;
        
        public void SetIcon(Sprite sprite)
        {
            icon.sprite = sprite;
        }

        public void SetNameLabel(string text)
        {
            nameLabel.text = text;
        }

        public void SetTier(int tierIndex)
        {
            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _tierEmptyColor = _colorLibrary.GetAssociatedColor("tierEmptyColor");
                _tierFilledColor = _colorLibrary.GetAssociatedColor("tierFilledColor");
            }

            // The first tierIndex images are filled and the rest are empty. With 5 tiers and
            // tierIndex 3, images 0 to 2 are filled and 3 and 4 are empty. tierIndex must not
            // exceed tiers.Length.
            for (var i = 0; i < tierIndex; i++)
            {
                var tier = tiers[i];
                tier.color = _tierFilledColor;
            }
            
            for (var i = tierIndex; i < tiers.Length; i++)
            {
                var tier = tiers[i];
                tier.color = _tierEmptyColor;
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
