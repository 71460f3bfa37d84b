/*
 * Grows local scale linearly with time spent enabled, about one plus scaleVector times the seconds
 * elapsed, also in the editor.
 */
using UnityEngine;

namespace Zaltanix.Rings.Utils
{
    [ExecuteInEditMode]
    public class ObjectScale : MonoBehaviour
    {
        [SerializeField]
        private Vector3 scaleVector;

        private float scaleValue;

        private void Update()
        {
            transform.localScale = Vector3.one + scaleVector * scaleValue;
            scaleValue += Time.deltaTime;
        }

        private void OnDisable()
        {
            // Growth restarts, and the next Update sets the scale back to exactly one.
            scaleValue = 0f;
        }
    }
}
