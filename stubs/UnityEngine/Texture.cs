// Stand-in for the Unity engine (UnityEngine): Texture, an image of a size; there are no pixels on a
// graphics card here.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width
        {
            get { return m_Width; }
        }

        public virtual int height
        {
            get { return m_Height; }
        }
    }
}
