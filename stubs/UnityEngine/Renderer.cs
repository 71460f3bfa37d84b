// Stand-in for the Unity engine (UnityEngine): Renderer and SpriteRenderer. Nothing is drawn; a
// renderer holds its own material.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;

        /// <summary>The renderer's own material, made on first read.</summary>
        public Material material
        {
            get { return m_Material ?? (m_Material = new Material((Shader)null)); }
            set { m_Material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
    }
}
