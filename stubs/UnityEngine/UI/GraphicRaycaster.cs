// Stand-in for the Unity engine (UnityEngine.UI): GraphicRaycaster, which would find the Graphics of
// its Canvas under a pointer; no pointer touches anything here (see BaseRaycaster).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        [SerializeField]
        private bool m_IgnoreReversedGraphics = true;

        public bool ignoreReversedGraphics
        {
            get { return m_IgnoreReversedGraphics; }
            set { m_IgnoreReversedGraphics = value; }
        }
    }
}
