// Stand-in for the Unity engine (UnityEngine.UI): RawImage, a Graphic that shows a Texture.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
    }
}
