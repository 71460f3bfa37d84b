// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): HorizontalScrollSnap, a horizontal
// scroll list that rests on one page at a time, with a pagination toggle per page. The pages are
// the children of the ScrollRect's content (or of this object without one). Nothing slides: going
// to a page selects it and its toggle at once.
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public Toggle[] toggles;

        private int m_PageCount;
        private int m_CurrentPage;

        /// <summary>Counts the pages.</summary>
        public void Initialize()
        {
            ScrollRect scrollRect = GetComponent<ScrollRect>();
            Transform pages = scrollRect != null && scrollRect.content != null ? scrollRect.content : transform;
            m_PageCount = pages.childCount;
        }

        public void TeleportToScreen(int screenIndex)
        {
            m_CurrentPage = Mathf.Clamp(screenIndex, 0, Mathf.Max(0, m_PageCount - 1));
            if (toggles == null)
            {
                return;
            }
            for (int i = 0; i < toggles.Length; i++)
            {
                toggles[i].isOn = i == m_CurrentPage;
            }
        }
    }
}
