// Stand-in for the Unity engine (UnityEngine): Renderer, what would draw an object with a material.
// Nothing is drawn. Reading material gives the renderer its own copy of the shared material, as
// Unity does, so changing it leaves other renderers alone.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private Material m_SharedMaterial;

        private Material m_Instance;

        public Material material
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material(Shader.Find("Standard"));
                    m_Instance.name = (m_SharedMaterial != null ? m_SharedMaterial.name : "Default-Material") + " (Instance)";
                    m_SharedMaterial = m_Instance;
                }
                return m_Instance;
            }
            set
            {
                m_SharedMaterial = value;
                m_Instance = null;
            }
        }
    }
}
