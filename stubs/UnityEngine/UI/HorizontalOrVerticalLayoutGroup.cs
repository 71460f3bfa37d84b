// Stand-in for the Unity engine (UnityEngine.UI): HorizontalOrVerticalLayoutGroup, a LayoutGroup
// that would put its children in a row or a column.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }
}
