// Stand-in for the Unity engine (UnityEngine.EventSystems): BaseRaycaster, what finds the UI or
// scene objects under a pointer, and RaycastResult, one such object. No pointer touches anything
// here, so raycasters find nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public int index;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;

        public bool isValid
        {
            get { return module != null && gameObject != null; }
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
        }
    }
}
