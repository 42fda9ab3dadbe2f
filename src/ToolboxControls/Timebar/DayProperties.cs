/*
 * Supplies day-level settings for the time bar. Codes use the "yyyyMMdd" pattern. A range runs
 * from the start code to just after the end code's day, so the end is exclusive. Lookup keys step
 * forward one day at a time. Sparkline points sit at the last second of their day.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BoardUtilities;

namespace BoardClientLibrary.ToolboxControls.Timebar
{
    public class DayProperties:ITimeBarEntityProperties
    {
        public DateTime GetDateTimeForSparkline(string dateTimeCode)
        {
            DateTime start = dateTimeCode.ParseDateTimeCode(TimeBarEntityProperties.PATTERN_DAY);
            // A code for any day maps to that same day at 23:59:59, so each point marks the close
            // of its day.
            return new DateTime(start.Year, start.Month, start.Day, 23, 59, 59);
        }

        public IntervalsType GetMaxDetail()
        {
            return IntervalsType.DAY;
        }

        public Tuple<DateTime, DateTime> GetStartEndDateTimeFromCodes(string startCode, string endCode)
        {
            return new Tuple<DateTime, DateTime>(
                  startCode.ParseDateTimeCode(TimeBarEntityProperties.PATTERN_DAY),
                  endCode.ParseDateTimeCode(TimeBarEntityProperties.PATTERN_DAY).AddDays(1));
        }
        public KeyValuePair<string, DateTime> GetKeyForLookupInDictionaryAndNextDate(DateTime date)
        {
            // The key is built with the same day pattern the codes use, so it matches them. The
            // second value is the caller's next cursor, one day later.
            return new KeyValuePair<string, DateTime>(date.ToString(TimeBarEntityProperties.PATTERN_DAY), date.AddDays(1));
        }

        public TimeSpan GetMinZoomRange()
        {
            return new TimeSpan(3, 0, 0, 0);
        }

        public TimeSpan GetMinSelectionRange()
        {
            return new TimeSpan(1, 0, 0, 0);
        }
    }
}
