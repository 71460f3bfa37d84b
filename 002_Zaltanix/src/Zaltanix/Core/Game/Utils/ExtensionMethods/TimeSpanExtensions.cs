using System;
using System.Collections.Generic;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    /// <summary>
    /// A time written between two units, given in either order: the largest unit takes all that
    /// is above it (50 hours stays "50h" when hours are the largest), what is below the smallest
    /// is dropped.
    /// </summary>
    public static class TimeSpanExtensions
    {
        private static readonly string[] Suffixes = { "s", "m", "h", "d" };
        private static readonly int[] UnitSeconds = { 1, 60, 3600, 86400 };

        /// <summary>
        /// The units that are not zero, largest first, at most maxUnits of them (all when
        /// negative), as "1h 5m"; "0s" (in the smallest unit) when all are zero.
        /// </summary>
        public static string ToShortReadableTime(this TimeSpan time, int maxUnits = -1, TIME_UNIT minUnit = TIME_UNIT.SECOND, TIME_UNIT maxUnit = TIME_UNIT.DAY)
        {
            int[] values = Split(time, ref minUnit, ref maxUnit);
            var parts = new List<string>();
            for (int unit = (int)maxUnit; unit >= (int)minUnit && (maxUnits < 0 || parts.Count < maxUnits); unit--)
            {
                if (values[unit] > 0)
                {
                    parts.Add(values[unit] + Suffixes[unit]);
                }
            }
            return parts.Count > 0 ? string.Join(" ", parts) : "0" + Suffixes[(int)minUnit];
        }

        /// <summary>
        /// Every unit from the largest to the smallest as two digits, as "05:09".
        /// </summary>
        public static string ToCronometer(this TimeSpan time, TIME_UNIT maxUnit = TIME_UNIT.MINUTE, TIME_UNIT minUnit = TIME_UNIT.SECOND)
        {
            int[] values = Split(time, ref minUnit, ref maxUnit);
            var parts = new List<string>();
            for (int unit = (int)maxUnit; unit >= (int)minUnit; unit--)
            {
                parts.Add(values[unit].ToString("00"));
            }
            return string.Join(":", parts);
        }

        private static int[] Split(TimeSpan time, ref TIME_UNIT minUnit, ref TIME_UNIT maxUnit)
        {
            if (minUnit > maxUnit)
            {
                TIME_UNIT larger = minUnit;
                minUnit = maxUnit;
                maxUnit = larger;
            }
            long seconds = Math.Max(0L, (long)time.TotalSeconds);
            var values = new int[UnitSeconds.Length];
            for (int unit = (int)maxUnit; unit >= (int)minUnit; unit--)
            {
                values[unit] = (int)(seconds / UnitSeconds[unit]);
                seconds %= UnitSeconds[unit];
            }
            return values;
        }
    }
}
