// Stand-in for the Unity engine (UnityEngine): BoxCollider, a box of a local centre and size,
// turned and scaled with the object.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center;
        [SerializeField]
        private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Vector3 WorldCenter
        {
            get { return transform.TransformPoint(m_Center); }
        }

        private Vector3 WorldHalfExtents
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector3(Mathf.Abs(m_Size.x * scale.x), Mathf.Abs(m_Size.y * scale.y), Mathf.Abs(m_Size.z * scale.z)) * 0.5f;
            }
        }

        internal override Vector3 ClosestPointOfShape(Vector3 position)
        {
            return Shapes.ClosestOnBox(WorldCenter, WorldHalfExtents, transform.rotation, position);
        }

        internal override bool RaycastShape(Vector3 origin, Vector3 direction, float inflate, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 half = WorldHalfExtents + new Vector3(inflate, inflate, inflate);
            return Shapes.RaycastBox(WorldCenter, half, transform.rotation, origin, direction, maxDistance, out distance, out normal);
        }
    }
}
