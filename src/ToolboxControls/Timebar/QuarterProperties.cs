/*
 * Supplies quarter-level settings for the time bar. A code is four year digits followed by a
 * two-digit quarter number. It is read with Substring instead of a shared pattern. Keys are
 * written in the same shape, so lookups line up with the codes.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace BoardClientLibrary.ToolboxControls.Timebar
{
    public class QuarterProperties : ITimeBarEntityProperties
    {
        /// <summary>
        /// Maps quarter numbers 1 to 4 to their first month. Any other quarter number makes
        /// GetStartEndDateTimeFromCodes throw KeyNotFoundException.
        /// </summary>
        private readonly static Dictionary<int, int> FirstMonthOfQuarter = new Dictionary<int, int> { { 1, 1 }, { 2, 4 }, { 3, 7 }, { 4, 10 } };

        public DateTime GetDateTimeForSparkline(string dateTimeCode)
        {
            // The first month is computed as (q - 1) * 3 + 1, so quarter 03 gives month 7. That
            // month's 1st at 23:59:59 is then passed through AddQuarters(1) and moved back one
            // day.
            return new DateTime(int.Parse(dateTimeCode.Substring(0, 4)), (int.Parse(dateTimeCode.Substring(4, 2)) -1) *3 +1, 1, 23, 59, 59).AddQuarters(1).AddDays(-1);
        }

        public IntervalsType GetMaxDetail()
        {
            return IntervalsType.QUARTER;
        }

        public Tuple<DateTime, DateTime> GetStartEndDateTimeFromCodes(string startCode, string endCode)
        {
            return new Tuple<DateTime, DateTime>(
                  new DateTime(int.Parse(startCode.Substring(0, 4)), FirstMonthOfQuarter[int.Parse(startCode.Substring(4, 2))], 1),
                  new DateTime(int.Parse(endCode.Substring(0, 4)), FirstMonthOfQuarter[int.Parse(endCode.Substring(4, 2))], 1).AddQuarters(1));
        }

        public KeyValuePair<string, DateTime> GetKeyForLookupInDictionaryAndNextDate(DateTime date)
        {
            // The "D2" format pads quarter 2 to "02". This matches the two characters read by
            // Substring(4, 2).
            return new KeyValuePair<string, DateTime>(date.ToString(TimeBarEntityProperties.PATTERN_YEAR) + date.GetQuarter().ToString("D2"), date.AddQuarters(1));
        }

        public TimeSpan GetMinZoomRange()
        {
            return new TimeSpan(270, 0, 0, 0);
        }

        public TimeSpan GetMinSelectionRange()
        {
            // A non-leap first quarter is 90 days, the shortest a quarter can be, so selecting one
            // whole quarter always qualifies.
            return new TimeSpan(90, 0, 0, 0);
        }
    }
}
