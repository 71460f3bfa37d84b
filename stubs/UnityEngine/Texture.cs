// Stand-in for the Unity engine (UnityEngine): Texture, an image; there are no pixels on a graphics
// card here.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
