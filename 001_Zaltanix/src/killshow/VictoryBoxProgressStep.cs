/*
 * Holds the icon, bar and label of one progress step for other code to set. Show and Hide only
 * switch its object on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace zaltanix.killshow
{
    public class VictoryBoxProgressStep : MonoBehaviour
    {
        public Image icon;
        public Image bar;
        public TextMeshProUGUI stepLabel;
        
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
