// Stand-in for the Unity engine (UnityEngine): TrailRenderer, the Renderer of a moving object's trail;
// no trail is kept here.
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }
}
