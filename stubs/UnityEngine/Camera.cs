// Stand-in for the Unity engine (UnityEngine): Camera. It renders nothing; its projection is plain
// math from its transform (looking along its forward axis), its perspective field of view and
// the fixed screen's aspect.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField]
        private float m_FieldOfView = 60f;
        [SerializeField]
        private float m_NearClipPlane = 0.3f;
        [SerializeField]
        private float m_FarClipPlane = 1000f;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in FindAll(typeof(Camera), false))
                {
                    var camera = (Camera)o;
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
            set { m_FarClipPlane = value; }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        /// <summary>Half the height of the view at distance depth in front of the camera.</summary>
        internal float HalfHeightAt(float depth)
        {
            return Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
        }

        /// <summary>(0,0) is the view's lower left, (1,1) its upper right; z is the distance along the view direction.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeightAt(local.z);
            if (halfHeight == 0f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(0.5f + local.x / (2f * halfHeight * aspect), 0.5f + local.y / (2f * halfHeight), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeightAt(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * halfHeight * aspect, (position.y - 0.5f) * 2f * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        /// <summary>From the screen point on the near plane out through the same point on the far plane.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, m_FarClipPlane));
            return new Ray(near, far - near);
        }
    }
}
