// Stand-in for the Unity engine (UnityEngine.UI): GraphicRaycaster, which would find the Graphics of
// its Canvas under a pointer; no pointer touches anything here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
