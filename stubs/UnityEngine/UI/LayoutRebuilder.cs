// Stand-in for the Unity engine (UnityEngine.UI): LayoutRebuilder, which asks for a UI subtree's
// layout to be computed again. No layout is computed here (see LayoutGroup), so there is nothing
// to redo.
namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
