// Stand-in for the Unity engine (UnityEngine): Canvas, the root of a UI tree. It draws nothing; it
// holds its sorting settings.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField]
        private bool m_OverrideSorting;
        [SerializeField]
        private int m_SortingOrder;
        [SerializeField]
        private string m_SortingLayerName = "Default";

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
    }
}
