// Stand-in for the Unity engine (UnityEngine): Hash128, a 128-bit hash written as 32 hex digits
// (the version of a cached AssetBundle).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Hash128
    {
        private ulong m_High;
        private ulong m_Low;

        /// <summary>Up to 32 hex digits; anything unreadable gives the zero hash.</summary>
        public static Hash128 Parse(string hashString)
        {
            string hex = (hashString ?? "").Trim().PadRight(32, '0');
            if (hex.Length > 32
                || !ulong.TryParse(hex.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ulong high)
                || !ulong.TryParse(hex.Substring(16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ulong low))
            {
                return new Hash128();
            }
            return new Hash128 { m_High = high, m_Low = low };
        }

        public override string ToString()
        {
            return m_High.ToString("x16") + m_Low.ToString("x16");
        }
    }
}
