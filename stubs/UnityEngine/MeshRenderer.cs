// Stand-in for the Unity engine (UnityEngine): MeshRenderer, the Renderer of a mesh.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
