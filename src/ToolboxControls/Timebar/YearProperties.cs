/*
 * Supplies year-level settings for the time bar. Codes use the "yyyy" pattern. Ranges become
 * end-exclusive by adding one year to the end code. Lookup keys step one year at a time.
 */
using System;
using System.Collections.Generic;

namespace BoardClientLibrary.ToolboxControls.Timebar
{
    public class YearProperties : ITimeBarEntityProperties
    {
        public DateTime GetDateTimeForSparkline(string dateTimeCode)
        {
            DateTime start = dateTimeCode.ParseDateTimeCode(TimeBarEntityProperties.PATTERN_YEAR);
            // The steps begin at 1 January 23:59:59, add a year, then subtract a day. The result
            // is 31 December 23:59:59 of the code's year.
            return new DateTime(start.Year, 1, 1, 23, 59, 59).AddYears(1).AddDays(-1);
        }

        public IntervalsType GetMaxDetail()
        {
            return IntervalsType.YEAR;
        }

        public Tuple<DateTime, DateTime> GetStartEndDateTimeFromCodes(string startCode, string endCode)
        {
            return new Tuple<DateTime, DateTime>(
                    startCode.ParseDateTimeCode(TimeBarEntityProperties.PATTERN_YEAR),
                    endCode.ParseDateTimeCode(TimeBarEntityProperties.PATTERN_YEAR).AddYears(1));        
        }

        public KeyValuePair<string, DateTime> GetKeyForLookupInDictionaryAndNextDate(DateTime date)
        {
            return new KeyValuePair<string, DateTime>(date.ToString(TimeBarEntityProperties.PATTERN_YEAR), date.AddYears(1));
        }

        public TimeSpan GetMinZoomRange()
        {
            // 1095 days is three 365-day years. This follows the three-unit minimum zoom used
            // elsewhere: 3 days, 90 days and 270 days.
            return new TimeSpan(1095, 0, 0, 0);
        }

        public TimeSpan GetMinSelectionRange()
        {
            // 364 days is below the length of any calendar year, so selecting one whole year meets
            // the minimum.
            return new TimeSpan(364, 0, 0, 0);
        }
    }
}
