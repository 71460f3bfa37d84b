using UnityEngine;

namespace zaltanix.killshow
{
    public static class TransformExtensions
    {
        /// <summary>
        /// The first transform of that name under this one, at any depth (children before their
        /// children), or null.
        /// </summary>
        public static Transform FindDeepChild(this Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                if (child.name == name)
                {
                    return child;
                }
            }
            foreach (Transform child in parent)
            {
                Transform found = child.FindDeepChild(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
