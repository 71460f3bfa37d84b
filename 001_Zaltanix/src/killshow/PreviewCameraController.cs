using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// The camera of a character's preview, which the player may turn around the character and
    /// zoom while the preview allows it; reset brings back the position and rotation it started
    /// with.
    /// </summary>
    public class PreviewCameraController : MonoBehaviour
    {
        private Vector3 _initialPosition;
        private Quaternion _initialRotation;

        public bool CanRotate { get; set; }
        public bool CanZoom { get; set; }

        private void Awake()
        {
            _initialPosition = transform.localPosition;
            _initialRotation = transform.localRotation;
        }

        public void ResetZoom()
        {
            transform.localPosition = _initialPosition;
        }

        public void ResetRotation()
        {
            transform.localRotation = _initialRotation;
        }
    }
}
