// Stand-in for the Unity engine (UnityEngine.UI): Image, a Graphic that shows a Sprite, whole or
// filled to a fraction.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>Sizes the rectangle to the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            if (m_Sprite && rectTransform != null)
            {
                rectTransform.anchorMax = rectTransform.anchorMin;
                rectTransform.sizeDelta = m_Sprite.rect.size;
            }
        }
    }
}
