// Stand-in for the Unity engine (UnityEngine.UI): GridLayoutGroup, a LayoutGroup that would put its
// children in a grid of equal cells.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
    }
}
