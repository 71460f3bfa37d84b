// Stand-in for the Unity engine (UnityEngine.UI): CanvasScaler, how a Canvas scales to the screen
// (settings only; the screen here is fixed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        [SerializeField]
        private ScaleMode m_UiScaleMode;
        [SerializeField]
        protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField]
        protected ScreenMatchMode m_ScreenMatchMode;
        [SerializeField]
        protected float m_MatchWidthOrHeight;

        public ScaleMode uiScaleMode
        {
            get { return m_UiScaleMode; }
            set { m_UiScaleMode = value; }
        }

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; }
        }

        public ScreenMatchMode screenMatchMode
        {
            get { return m_ScreenMatchMode; }
            set { m_ScreenMatchMode = value; }
        }

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = Mathf.Clamp01(value); }
        }
    }
}
