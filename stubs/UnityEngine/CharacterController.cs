// Stand-in for the Unity engine (UnityEngine): CharacterController, a capsule collider standing
// upright that moves its object. The ground is everywhere and nothing blocks it: a move goes the
// whole way.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class CharacterController : Collider
    {
        [SerializeField]
        private Vector3 m_Center;
        [SerializeField]
        private float m_Radius = 0.5f;
        [SerializeField]
        private float m_Height = 2f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        /// <summary>Moves by speed (units per second, the vertical part dropped) over this frame's time; always grounded.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
            return true;
        }

        internal override Vector3 WorldCenter
        {
            get { return transform.TransformPoint(m_Center); }
        }

        /// <summary>The capsule's axis (world up through the centre) and radius, scaled with the object.</summary>
        private void Capsule(out Vector3 bottom, out Vector3 top, out float radius)
        {
            Vector3 scale = transform.lossyScale;
            radius = m_Radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.z));
            float half = Mathf.Max(0f, m_Height * Mathf.Abs(scale.y) * 0.5f - radius);
            Vector3 centre = WorldCenter;
            bottom = centre - Vector3.up * half;
            top = centre + Vector3.up * half;
        }

        internal override Vector3 ClosestPointOfShape(Vector3 position)
        {
            Capsule(out Vector3 bottom, out Vector3 top, out float radius);
            Vector3 axisPoint = Shapes.ClosestOnSegment(bottom, top, position);
            Vector3 offset = position - axisPoint;
            return offset.sqrMagnitude <= radius * radius ? position : axisPoint + offset.normalized * radius;
        }

        internal override bool RaycastShape(Vector3 origin, Vector3 direction, float inflate, float maxDistance, out float distance, out Vector3 normal)
        {
            Capsule(out Vector3 bottom, out Vector3 top, out float radius);
            Vector3 axisPoint = Shapes.ClosestOnSegmentToRay(bottom, top, origin, direction);
            return Shapes.RaycastSphere(axisPoint, radius + inflate, origin, direction, maxDistance, out distance, out normal);
        }
    }
}
