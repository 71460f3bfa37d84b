// Stand-in for the Unity engine (UnityEngine): CanvasRenderer, which would draw a UI Graphic;
// nothing is drawn here.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
    }
}
