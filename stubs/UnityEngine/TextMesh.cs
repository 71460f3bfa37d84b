// Stand-in for the Unity engine (UnityEngine): TextMesh, 3D text. It holds its text; nothing is
// drawn.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; }
    }
}
