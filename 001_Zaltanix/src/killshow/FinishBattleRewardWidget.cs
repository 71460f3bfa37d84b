/*
 * Shows or hides a reward entry, and can start its particle effect as it appears.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    public class FinishBattleRewardWidget : MonoBehaviour
    {
        public ParticleSystem fx;
        public Image titleFrame;
        public Image icon;
        public TextMeshProUGUI quantityLabel;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Show runs first so the object is already active when the particle effect starts.
        /// </summary>
        public void ShowAndPlay()
        {
            Show();
            fx.Play();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
