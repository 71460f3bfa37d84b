// Stand-in for the Unity engine (UnityEngine): Plane, the points p with Dot(normal, p) + distance == 0.
namespace UnityEngine
{
    public struct Plane
    {
        private Vector3 m_Normal;
        private float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        /// <summary>The plane through a, b and c, facing the side from which they run clockwise.</summary>
        public Plane(Vector3 a, Vector3 b, Vector3 c) : this(Vector3.Cross(b - a, c - a), a)
        {
        }

        public float GetDistanceToPoint(Vector3 point)
        {
            return Vector3.Dot(m_Normal, point) + m_Distance;
        }

        /// <summary>True if the ray meets the plane ahead of its origin; enter is the distance along the ray (0 when parallel).</summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, m_Normal);
            if (Mathf.Approximately(along, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = -GetDistanceToPoint(ray.origin) / along;
            return enter > 0f;
        }

        internal void Flip()
        {
            m_Normal = -m_Normal;
            m_Distance = -m_Distance;
        }
    }
}
