/*
 * Holds an icon image and a level label assigned in the inspector, with no logic of its own.
 */
using zaltanix.corebase.user;
using Zaltanix.Core.Game.AssetsProviders;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class FavoriteArsenalWidget : MonoBehaviour
    {
        public Image icon;
        public TextMeshProUGUI levelLabel;
    }
}
