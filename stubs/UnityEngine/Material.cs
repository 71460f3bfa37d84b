// Stand-in for the Unity engine (UnityEngine): Material, a shader and the values set on it. Nothing
// is drawn; the values are held and read back.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy of source, with its values.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
            name = source.name;
        }

        public Shader shader { get; set; }

        public Color color { get; set; } = Color.white;

        public Vector2 mainTextureOffset { get; set; }
    }
}
