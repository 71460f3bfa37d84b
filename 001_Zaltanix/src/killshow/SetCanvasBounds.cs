using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// Keeps the battle canvas clear of the edges a screen cannot show (a notch). Screens taller
    /// than twice their width, as the iPhone X's, lose safeAreaMargin on each side.
    /// </summary>
    public class SetCanvasBounds : MonoBehaviour
    {
        public static Vector2 safeAreaMargin { get; private set; }

        public Vector2 notchMargin = new Vector2(44f, 0f);

        public static bool IsIphoneXResolution()
        {
            int longSide = Mathf.Max(Screen.width, Screen.height);
            int shortSide = Mathf.Min(Screen.width, Screen.height);
            return shortSide > 0 && (float)longSide / shortSide > 2f;
        }

        private void Awake()
        {
            safeAreaMargin = IsIphoneXResolution() ? notchMargin : Vector2.zero;
        }
    }
}
