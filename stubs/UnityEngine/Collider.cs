// Stand-in for the Unity engine (UnityEngine): Collider, the shape of an object for Physics' queries
// and trigger messages. The base shape is the object's position; SphereCollider and BoxCollider
// give theirs.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        [SerializeField]
        private bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        /// <summary>Enabled, not destroyed, on an object active in the scene.</summary>
        internal bool IsLive
        {
            get { return m_Enabled && !m_Destroyed && !(m_GameObject is null) && m_GameObject.activeInHierarchy; }
        }

        internal virtual Vector3 WorldCenter
        {
            get { return transform.position; }
        }

        /// <summary>The point of the shape nearest to position; position itself if it is inside.</summary>
        internal virtual Vector3 ClosestPointOfShape(Vector3 position)
        {
            return WorldCenter;
        }

        /// <summary>
        /// Where a ray (direction of unit length) first meets the shape grown by inflate on every
        /// side: false if it does not within maxDistance; distance 0 if the origin is inside.
        /// </summary>
        internal virtual bool RaycastShape(Vector3 origin, Vector3 direction, float inflate, float maxDistance, out float distance, out Vector3 normal)
        {
            return Shapes.RaycastSphere(WorldCenter, inflate, origin, direction, maxDistance, out distance, out normal);
        }
    }
}
