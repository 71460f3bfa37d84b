/*
 * Drives a UI marker for something off screen. SetMode swaps the arrow and icon sprites between
 * the supply-drop set and the ally set. SetAngle turns the whole marker toward its target and
 * counter-rotates the icon so the icon stays upright. Show must run before SetAngle, because Show
 * is where both RectTransforms are cached.
 */
namespace zaltanix.killshow
{
	using Zaltanix.Core.Game.AssetsProviders;
	using Zaltanix.Core.Game.Utils;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    public class OffScreenIndicator : MonoBehaviour
	{
        public enum eMode
        {
            NONE,
            SUPPLY_DROP,
            ALLY
        }

		public Image      arrow;
		public Image      icon;
		
		[Inject] private IAssetProvider _assetProvider;
		
		private RectTransform _iconTransform;

        public void SetMode(eMode newMode)
        {
            // Setting the current mode again returns early, so sprites are loaded only on a real
            // change. NONE updates the mode but leaves the last sprites in place.
            if (newMode == mode)
                return;

            mode = newMode;

            switch (mode)
            {
                case eMode.ALLY:
                    SetAllyMode();
                    break;

                case eMode.SUPPLY_DROP:
                    SetSupplyDropMode();
                    break;
            }
        }

        public RectTransform cachedTransform { get; private set; }
        public eMode mode { get; private set; }
        
        private void SetSupplyDropMode()
        {
            arrow.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_loot_arrow");
            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_loot_mark");
        }
        
        private void SetAllyMode()
        {
            arrow.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_ally_arrow");
            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_ally_mark");
        }

		public void SetAngle(float angle)
		{
			// At angle 90 the marker turns 90° and the icon turns -90°, so the icon's net rotation
			// stays zero.
			cachedTransform.localRotation = Quaternion.Euler(0, 0, angle);
			_iconTransform.localRotation  = Quaternion.Euler(0, 0, -angle);
		}

		public void Show()
		{
			gameObject.SetActive(true);
			
			// Caching happens once, on the first Show, and later calls reuse the stored
			// transforms.
			if (_iconTransform == null) {
				_iconTransform = icon.GetComponent<RectTransform>();
				cachedTransform = GetComponent<RectTransform>();
			}
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
