/*
 * Marks a point on a victory box progress bar with a square icon and a battle count label.
 * SetColor tints the icon and the label together, and SetIconSize gives the icon equal width and
 * height.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace zaltanix.killshow
{
    public class VictoryBoxProgressMarkerWidget : MonoBehaviour
    {
        public Image icon;
        public TextMeshProUGUI battleQuantityLabel;

        public void SetIconSize(float size)
        {
            icon.GetComponent<RectTransform>().sizeDelta = new Vector2(size, size);
        }
        
        public void SetColor(Color color)
        {
            icon.color = color;
            battleQuantityLabel.color = color;
        }

        public void SetBattleQuantity(string text)
        {
            battleQuantityLabel.text = text;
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
