using System;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    public static class DateTimeExtensions
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Unix seconds; a date of no stated kind counts as UTC, as the server's dates are.
        /// </summary>
        public static int ToTimestamp(this DateTime date)
        {
            DateTime utc = date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : DateTime.SpecifyKind(date, DateTimeKind.Utc);
            return (int)(utc - Epoch).TotalSeconds;
        }

        /// <summary>
        /// The last day on or before the date that falls on startOfWeek, at the date's time.
        /// </summary>
        public static DateTime StartOfWeek(this DateTime date, DayOfWeek startOfWeek)
        {
            int days = (7 + (date.DayOfWeek - startOfWeek)) % 7;
            return date.AddDays(-days);
        }
    }
}
