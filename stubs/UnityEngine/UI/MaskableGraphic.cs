// Stand-in for the Unity engine (UnityEngine.UI): MaskableGraphic, a Graphic that a Mask or
// RectMask2D above it may clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField]
        private bool m_Maskable = true;

        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }
    }
}
