/*
 * Shows a stat's icon next to its current value and its next value. Both values arrive as text the
 * caller has already formatted, and Show and Hide only switch the object on or off.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    public class StatValueWidget : MonoBehaviour
    {
        public Image icon;
        public TextMeshProUGUI currentValueLabel;
        public TextMeshProUGUI nextValueLabel;

        public void SetIcon(Sprite sprite)
        {
            icon.sprite = sprite;
        }

        public void SetCurrentValue(string currentValueText)
        {
            currentValueLabel.text = currentValueText;
        }
        
        public void SetNextValue(string nextValueText)
        {
            nextValueLabel.text = nextValueText;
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
