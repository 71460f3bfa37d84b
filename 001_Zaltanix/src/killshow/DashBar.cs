/*
 * Shows the dash cooldown as a slider that is visible only while cooldown remains.
 * SetMaxDashCooldown must come before SetCurrentDashCooldown, which fills the slider and shows or
 * hides the bar. Awake deactivates the object, and isShown starts false to match.
 */
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    public class DashBar : MonoBehaviour
    {
        public bool isShown { get; private set; }
        public Slider dashSlider;

        private float _maxDashCooldown;

        void Awake()
        {
            gameObject.SetActive(false);
        }

        public void SetMaxDashCooldown(float maxDashCooldown)
        {
            _maxDashCooldown = maxDashCooldown;
        }

        public void SetCurrentDashCooldown(float currentDashCooldown)
        {
            // The fill grows as the cooldown runs down. With a maximum of 4 and a current value of
            // 1, the fill is 0.75. At 0 the fill is 1 and the bar hides.
            dashSlider.value = 1f - (currentDashCooldown / _maxDashCooldown);

            if(currentDashCooldown > 0)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        public void Show()
        {
            if (isShown)
                return;

            isShown = true;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (!isShown)
                return;

            isShown = false;
            gameObject.SetActive(false);
        }
    }
}
