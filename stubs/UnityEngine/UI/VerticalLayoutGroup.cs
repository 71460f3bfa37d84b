// Stand-in for the Unity engine (UnityEngine.UI): VerticalLayoutGroup, children in a column.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
