/*
 * Shows one sale entry with a name label, a quantity label, an icon looked up by resource name, an
 * optional bonus label and an optional particle effect. SetResourceQuantity subtracts the stored
 * bonus from the amount it receives, so SetBonus has to run first for the quantity label to leave
 * the bonus out. SetName can then replace the name that SetResourceQuantity wrote.
 */
using UnityEngine;
using TMPro;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix.killshow
{
    public class SaleItemWidget : MonoBehaviour
    {

        public TextMeshProUGUI itemNameLabel;
        public TextMeshProUGUI itemQuantityLabel;
        public UnityEngine.UI.Image icon;
        public ParticleSystem fx;
        public TextMeshProUGUI bonusQuantity;
        
        [Inject]
        private IAssetProvider _assetProvider;


        /// <summary>
        /// Kept only so SetResourceQuantity can subtract it. It stays 0 until SetBonus runs.
        /// </summary>
        private int bonus;
        private string iconPrefix = "sale_";


        public void PlayFx()
        {
            if (fx != null)
            {
                fx.gameObject.SetActive(true);
                fx.Play();
            }
        }

        public void StopFx()
        {
            if (fx != null)
            {
                fx.Stop();
                fx.gameObject.SetActive(false);
            }
        }

        public void SetResourceQuantity(string _resource, int _amount)
        {
            itemNameLabel.text = _resource;
            // Example: an amount of 150 after SetBonus(50) shows 100 here, while the bonus label
            // shows the 50 with a plus sign.
            itemQuantityLabel.text  = (_amount - bonus).ToString();
            // For resource "gold" the sprite requested is "sale_gold".
            var resourceName = iconPrefix + _resource;
            if (icon != null)
            {
                icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(resourceName);
            }
        }

        public void SetBonus(int _bonus)
        {
            bonus = _bonus;
            if (bonusQuantity != null)
            {
                bonusQuantity.text = "+" + _bonus.ToDotSeparated();
            }
        }
        
        public void SetName(string name)
        {
            itemNameLabel.text = name;
        }
    }
}
