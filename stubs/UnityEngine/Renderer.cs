// Stand-in for the Unity engine (UnityEngine): Renderer and SpriteRenderer. Nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
    }
}
