// Stand-in for the Unity engine (UnityEngine): Canvas, the root of a UI tree, and RenderMode. It
// draws nothing; it holds its sorting and render settings.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField]
        private RenderMode m_RenderMode;
        [SerializeField]
        private Camera m_Camera;
        [SerializeField]
        private float m_PlaneDistance = 100f;
        [SerializeField]
        private bool m_OverrideSorting;
        [SerializeField]
        private int m_SortingOrder;
        [SerializeField]
        private string m_SortingLayerName = "Default";
        [SerializeField]
        private float m_ScaleFactor = 1f;
        [SerializeField]
        private bool m_PixelPerfect;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        public float planeDistance
        {
            get { return m_PlaneDistance; }
            set { m_PlaneDistance = value; }
        }

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = value; }
        }

        public bool pixelPerfect
        {
            get { return m_PixelPerfect; }
            set { m_PixelPerfect = value; }
        }

        /// <summary>True when no Canvas is above this one.</summary>
        public bool isRootCanvas
        {
            get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>(true) == null; }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas[] canvases = GetComponentsInParent<Canvas>(true);
                return canvases[canvases.Length - 1];
            }
        }

        public static void ForceUpdateCanvases()
        {
        }
    }
}
