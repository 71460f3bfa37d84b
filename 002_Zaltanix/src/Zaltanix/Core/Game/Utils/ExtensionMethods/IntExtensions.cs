using System;
using System.Globalization;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    /// <summary>
    /// Whole numbers as the screens show them: seconds as times, timestamps as dates, quantities
    /// with a dot between thousands.
    /// </summary>
    public static class IntExtensions
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Thousands apart by dots and decimals after a comma: 1234567 in "N0" is "1.234.567".
        /// </summary>
        public static readonly NumberFormatInfo DotSeparated = new NumberFormatInfo { NumberGroupSeparator = ".", NumberDecimalSeparator = "," };

        /// <summary>
        /// Seconds since 1970 (the server's timestamps) as a UTC date.
        /// </summary>
        public static DateTime ToDate(this int timestamp)
        {
            return Epoch.AddSeconds(timestamp);
        }

        public static string ToDotSeparated(this int value, string format = "N0")
        {
            return value.ToString(format, DotSeparated);
        }

        public static string ToShortReadableTime(this int seconds, int maxUnits = -1, TIME_UNIT minUnit = TIME_UNIT.SECOND, TIME_UNIT maxUnit = TIME_UNIT.DAY)
        {
            return TimeSpan.FromSeconds(seconds).ToShortReadableTime(maxUnits, minUnit, maxUnit);
        }

        public static string ToCronometer(this int seconds, TIME_UNIT maxUnit = TIME_UNIT.MINUTE, TIME_UNIT minUnit = TIME_UNIT.SECOND)
        {
            return TimeSpan.FromSeconds(seconds).ToCronometer(maxUnit, minUnit);
        }
    }
}
