// Stand-in for the Unity engine (UnityEngine): RaycastHit, where a ray or a cast met a collider.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider
        {
            get { return m_Collider; }
        }
    }
}
