/*
 * Shows a countdown panel whose loading icon spins continuously while the widget is active.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class MatchCountdownWidget : MonoBehaviour
    {
        public Transform loadingIconTransform;
        public TextMeshProUGUI countdownLabel;

        private const float ROTATION_SPEED = 50;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void Update()
        {
            // Turns 50 degrees per second about the forward axis, scaled by deltaTime so the speed
            // does not depend on frame rate.
            this.loadingIconTransform.Rotate(Vector3.forward * ROTATION_SPEED * Time.deltaTime);
        }
    }
}
