/*
 * Shows a gallery page and lets its info button toggle an info panel, which is hidden again each
 * time the page is shown.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.AssetsProviders;

namespace zaltanix.killshow
{
    public class GalleryPageWidget : MonoBehaviour
    {
        public Image illustration;
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI discountLabel;
        public BasicButton infoButton;
        public DoozyUI.UIElement infoWidget;
        public TextMeshProUGUI infoLabel;

        public void Show()
        {
            gameObject.SetActive(true);
            infoWidget.Hide(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Toggles on isVisible, so repeated clicks alternate between showing and hiding the panel.
        /// </summary>
        public void OnInfoButtonClick()
        {
            if (infoWidget.isVisible)
            {
                infoWidget.Hide(false);
            }
            else
            {
                infoWidget.Show(false);
            }
        }
    }
}
