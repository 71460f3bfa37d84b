/*
 * Sets an icon sprite and label text, and shows or hides the widget.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    public class IconLabelWidget : MonoBehaviour
    {
        public Image icon;
        public TextMeshProUGUI label;

        public void SetIcon(Sprite sprite)
        {
            icon.sprite = sprite;
        }

        public void SetLabel(string text)
        {
            label.text = text;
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
