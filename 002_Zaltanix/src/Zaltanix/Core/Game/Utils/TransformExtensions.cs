using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    public static class TransformExtensions
    {
        /// <summary>
        /// The transform of a UI object, which is a RectTransform; null for a scene object.
        /// </summary>
        public static RectTransform rectTransform(this Transform transform)
        {
            return transform as RectTransform;
        }
    }
}
