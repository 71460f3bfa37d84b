// Stand-in for the Unity engine (UnityEngine.UI): Graphic, the base of the UI components that draw:
// a colour and a material. Nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultMaterial;

        [SerializeField]
        protected Material m_Material;
        [SerializeField]
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color != value)
                {
                    m_Color = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>The material set, else the shared default UI material.</summary>
        public virtual Material material
        {
            get
            {
                if (m_Material)
                {
                    return m_Material;
                }
                if (!s_DefaultMaterial)
                {
                    s_DefaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
                }
                return s_DefaultMaterial;
            }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>Would rebuild the drawn mesh; subclasses that derive state from their values hook in here.</summary>
        public virtual void SetVerticesDirty()
        {
        }

        public virtual void SetNativeSize()
        {
        }
    }
}
