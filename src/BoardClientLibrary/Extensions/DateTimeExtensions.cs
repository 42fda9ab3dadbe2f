using System;
using System.Globalization;

namespace BoardClientLibrary
{
    /// <summary>
    /// Date arithmetic on the period codes of the time bar (day, week, month, quarter, year).
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Parses a period code such as "20180315", "201803" or "2018" with its pattern.
        /// </summary>
        public static DateTime ParseDateTimeCode(this string dateTimeCode, string pattern)
        {
            return DateTime.ParseExact(dateTimeCode, pattern, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Moves to the first day of the date's week, then adds the given number of weeks (the time of day is kept).
        /// </summary>
        public static DateTime AddWeeks(this DateTime date, int weeks, DayOfWeek firstDayOfWeek)
        {
            return date.AddDays(7 * weeks - CalendarUtils.mod(date.DayOfWeek - firstDayOfWeek, 7));
        }

        public static DateTime AddQuarters(this DateTime date, int quarters)
        {
            return date.AddMonths(3 * quarters);
        }

        /// <summary>
        /// The quarter of the date, 1 to 4.
        /// </summary>
        public static int GetQuarter(this DateTime date)
        {
            return (date.Month - 1) / 3 + 1;
        }
    }
}
