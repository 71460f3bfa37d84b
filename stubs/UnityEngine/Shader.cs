// Stand-in for the Unity engine (UnityEngine): Shader, known here by name only.
namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private Shader()
        {
        }

        /// <summary>A shader of that name: every name is known, as no shader is compiled here.</summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }
}
