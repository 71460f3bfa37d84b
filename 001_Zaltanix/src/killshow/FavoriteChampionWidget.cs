/*
 * Holds the icon image and name text used to show a favorite champion.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;
using Zaltanix.Core.Game.AssetsProviders;

namespace zaltanix.killshow
{
    public class FavoriteChampionWidget : MonoBehaviour
    {
        public Image icon;
        public TextMeshProUGUI nameLabel;
    }
}
