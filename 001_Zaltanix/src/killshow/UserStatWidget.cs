/*
 * Shows a stat's name and its value as two text labels, both set directly from strings the caller
 * has formatted.
 */
using Zaltanix.Core.Game.Utils;
using TMPro;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    public class UserStatWidget : MonoBehaviour
    {
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI valueLabel;

        public void SetName(string nameText)
        {
            nameLabel.text = nameText;
        }

        public void SetValue(string valueText)
        {
            valueLabel.text = valueText;
        }
    }
}
