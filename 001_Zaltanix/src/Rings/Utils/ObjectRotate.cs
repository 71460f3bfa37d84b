/*
 * Turns this object on each Update by rotationVector degrees per second, about local or world axes
 * as scope selects, in the editor too.
 */
using UnityEngine;
namespace Zaltanix.Rings.Utils
{
    [ExecuteInEditMode]
    public class ObjectRotate : MonoBehaviour
    {
        [SerializeField]
        private Vector3 rotationVector;

        [SerializeField]
        private Space scope;

        private void Update()
        {
            transform.Rotate(rotationVector * Time.deltaTime, scope);
        }
    }
}
