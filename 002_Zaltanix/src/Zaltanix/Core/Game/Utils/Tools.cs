using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    public static class Tools
    {
        /// <summary>
        /// The colour as rich text writes it after '#': "RRGGBB", each channel 0-255.
        /// </summary>
        public static string ColorToHex(Color color)
        {
            Color32 c = color;
            return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
        }
    }
}
