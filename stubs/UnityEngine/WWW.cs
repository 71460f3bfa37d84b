// Stand-in for the Unity engine (UnityEngine): WWW, Unity's old web class; the project only uses
// its URL escaping.
using System;

namespace UnityEngine
{
    public class WWW
    {
        private WWW()
        {
        }

        /// <summary>Percent-escapes the string for a URL, a space becoming '+'.</summary>
        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s ?? "").Replace("%20", "+");
        }
    }
}
