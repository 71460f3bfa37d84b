/*
 * Displays one character prize with its localized name, large icon, rarity-coloured name frame,
 * rarity frame sprite and a "+value" quantity. SetPrize and SetStaticModel must both be called
 * before Show, which reads both; Hide clears them again. Rarity colours are resolved once and
 * shared by all instances, using CharacterWidget's key and frame lists so both widgets stay in
 * step.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using zaltanix.coreserver.calls.gachas;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class CharacterPrizeWidget : MonoBehaviour
    {
        public Image frame;
        public Image icon;
        public Image nameFrame;
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI quantityLabel;

        [Inject] private Zaltanix.Core.Game.AssetsProviders.IAssetProvider _assetProvider;
        [Inject] private ColorLibrary _colorLibrary;

        public GachaPrizesModel prize { get; private set; }
        public CharacterStaticModel staticModel { get; private set; }

        /// <summary>
        /// Shared across instances and indexed directly by rarity, so a rarity must lie between 0
        /// and the key count minus 1.
        /// </summary>
        private static Color[] _rarityNameFrameColors = new Color[CharacterWidget.rarityNameFrameColorKeys.Length];
        private static bool _isStaticInitialized = false;

        public void SetPrize(GachaPrizesModel newPrize)
        {
            this.prize = newPrize;
        }

        public void SetStaticModel(CharacterStaticModel newStaticModel)
        {
            this.staticModel = newStaticModel;
        }

        public void Show()
        {
            gameObject.SetActive(true);

            // The first Show of any instance fills the colours, and later instances reuse them.
            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                for (int i = 0; i < CharacterWidget.rarityNameFrameColorKeys.Length; i++)
                {
                    _rarityNameFrameColors[i] = _colorLibrary.GetAssociatedColor(CharacterWidget.rarityNameFrameColorKeys[i]);
                }
            }

            nameLabel.text = Language.Get(staticModel.name, "CHARACTERS");
            // Uses the large icon variant, named as the icon name plus "_3x".
            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(staticModel.icon + "_3x");

            int rarity = staticModel.rarity;
            nameFrame.color = _rarityNameFrameColors[rarity];
            frame.sprite = _assetProvider.ProvideResourceByName<Sprite>(CharacterWidget.rarityFrames[rarity]);
            // For example, a prize value of 5 shows "+5".
            quantityLabel.text = "+" + prize.value;
        }

        public void Hide()
        {
            this.prize = null;
            this.staticModel = null;
            gameObject.SetActive(false);
        }
    }
}
