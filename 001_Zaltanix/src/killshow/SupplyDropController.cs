/*
 * Counts down a supply drop before it can be picked up. Init resets the countdown, hides the model
 * and collider and shows the target marker. Each Refresh, driven by Time.deltaTime, shrinks the
 * marker and reveals the pickup when the timer reaches zero. A character touching the enabled
 * trigger hands the drop to the injected SupplyDropSystem.
 */
using System.Linq;
using UnityEngine;
using zaltanix.killshow.sound;
using FMODUnity;

namespace zaltanix.killshow
{
    public class SupplyDropController : MonoBehaviour
    {
        public Transform targetTexture;
        public BoxCollider boxCollider;
        public GameObject model;

        [Zenject.Inject] private SupplyDropSystem _supplyDropSystem;

        public int id { get; private set; }

        /// <summary>
        /// Scale range for the target marker, from full size at the start of the countdown down to
        /// the minimum at zero.
        /// </summary>
        private const float MIN_SIZE = 0.1f;
        private const float MAX_SIZE = 1.0f;

        public Transform cachedTransform { get; private set; }

        private float _startTimeLeft;
        private float _timeLeft;

        public float timeLeft
        {
            get { return _timeLeft; }
        }

        public void Init(int newId, float newTimeLeft)
        {
            if (cachedTransform == null)
            {
                cachedTransform = GetComponent<Transform>();
            }

            id = newId;
            // The starting time is kept separately because DoRefresh scales the marker by the
            // fraction of time remaining.
            _startTimeLeft = _timeLeft = newTimeLeft;
            boxCollider.enabled = false;
            model.SetActive(false);
            targetTexture.gameObject.SetActive(true);
            DoRefresh();
        }

        public void Refresh()
        {
            if (_timeLeft <= 0)
            {
                return;
            }

            // Refresh must run once per frame, since it subtracts Time.deltaTime; the timer is
            // clamped at zero and further calls return early.
            _timeLeft = Mathf.Max(timeLeft - Time.deltaTime, 0);
            DoRefresh();
            if (_timeLeft <= 0)
            {
                boxCollider.enabled = true;
                model.SetActive(true);
                targetTexture.gameObject.SetActive(false);
            }
        }

        void DoRefresh()
        {
            // With 5 seconds at the start and 2.5 left, t is 0.5 and the marker scale is 0.1 + 0.9
            // × 0.5 = 0.55.
            float t = _timeLeft / _startTimeLeft;
            float value = Mathf.Lerp(MIN_SIZE, MAX_SIZE, t);
            targetTexture.localScale = new Vector3(value, value, value);
        }

        void OnTriggerStay(Collider other)
        {
            AttackController attackController = other.GetComponent<AttackController>();
            if (attackController != null && attackController.model.entityModel.type == eEntityType.CHARACTER)
            {
                // The collider is disabled before the drop is applied, so later trigger callbacks
                // while the character stays inside do not apply it again.
                boxCollider.enabled = false;
                _supplyDropSystem.ApplySupplyDrop(this, attackController.model);
            }
        }
    }
}
