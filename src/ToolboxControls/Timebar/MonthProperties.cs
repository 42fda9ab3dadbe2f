/*
 * Supplies month-level settings for the time bar. Codes use the "yyyyMM" pattern. Ranges become
 * end-exclusive by adding one month to the end code. Lookup keys step one month at a time. The
 * minimum zoom is 90 days and the minimum selection is 28 days.
 */
using System;
using System.Collections.Generic;

namespace BoardClientLibrary.ToolboxControls.Timebar
{
    public class MonthProperties : ITimeBarEntityProperties
    {
        public DateTime GetDateTimeForSparkline(string dateTimeCode)
        {
            DateTime start = dateTimeCode.ParseDateTimeCode(TimeBarEntityProperties.PATTERN_MONTH);
            // The steps start on the 1st at 23:59:59, add a month, then remove a day. This lands
            // on the month's last day at that time, so a February code gives the 28th or 29th.
            return new DateTime(start.Year, start.Month, 1, 23, 59, 59).AddMonths(1).AddDays(-1);
        }

        public IntervalsType GetMaxDetail()
        {
            return IntervalsType.MONTH;
        }

        public Tuple<DateTime, DateTime> GetStartEndDateTimeFromCodes(string startCode, string endCode)
        {
            return new Tuple<DateTime, DateTime>(
                  startCode.ParseDateTimeCode(TimeBarEntityProperties.PATTERN_MONTH),
                  endCode.ParseDateTimeCode(TimeBarEntityProperties.PATTERN_MONTH).AddMonths(1));
        }

        public KeyValuePair<string, DateTime> GetKeyForLookupInDictionaryAndNextDate(DateTime date)
        {
            return new KeyValuePair<string, DateTime>(date.ToString(TimeBarEntityProperties.PATTERN_MONTH), date.AddMonths(1));
        }

        public TimeSpan GetMinZoomRange()
        {
            return new TimeSpan(90, 0, 0, 0);
        }

        public TimeSpan GetMinSelectionRange()
        {
            // No calendar month is shorter than 28 days, so selecting one whole month always meets
            // this minimum.
            return new TimeSpan(28, 0, 0, 0);
        }
    }
}
