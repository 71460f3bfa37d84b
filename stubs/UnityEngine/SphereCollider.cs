// Stand-in for the Unity engine (UnityEngine): SphereCollider, a ball around a local centre,
// scaled by the object's largest scale.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center;
        [SerializeField]
        private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override Vector3 WorldCenter
        {
            get { return transform.TransformPoint(m_Center); }
        }

        private float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return m_Radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            }
        }

        internal override Vector3 ClosestPointOfShape(Vector3 position)
        {
            Vector3 centre = WorldCenter;
            Vector3 offset = position - centre;
            float radius = WorldRadius;
            return offset.sqrMagnitude <= radius * radius ? position : centre + offset.normalized * radius;
        }

        internal override bool RaycastShape(Vector3 origin, Vector3 direction, float inflate, float maxDistance, out float distance, out Vector3 normal)
        {
            return Shapes.RaycastSphere(WorldCenter, WorldRadius + inflate, origin, direction, maxDistance, out distance, out normal);
        }
    }
}
