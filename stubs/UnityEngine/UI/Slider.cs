// Stand-in for the Unity engine (UnityEngine.UI): Slider, a value in its default range 0..1 (the
// project sets no other).
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField]
        private RectTransform m_FillRect;
        [SerializeField]
        protected float m_Value;

        public RectTransform fillRect
        {
            get { return m_FillRect; }
            set { m_FillRect = value; }
        }

        /// <summary>Clamped to 0..1.</summary>
        public virtual float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }
}
