// Stand-in for the Unity engine (UnityEngine): Texture2D, a 2D image (no pixels are kept).
namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }
}
