/*
 * Maps week codes to dates for the time bar. Each code's first four characters are the year and
 * the next two the week number, and dates are resolved with the chosen week rule (FirstFourDayWeek
 * unless changed) and first day of week, which is Sunday unless set. The methods also give the
 * lookup key and next step for a date, plus the zoom and selection limits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BoardClientLibrary.ToolboxControls.Timebar
{
    public class WeekProperties:ITimeBarEntityProperties
    {
        private DayOfWeek _firstDayOfWeek;
        private CalendarWeekRule _weekRule = CalendarWeekRule.FirstFourDayWeek;

        public void SetWeekRule(CalendarWeekRule weekRule)
        {
            _weekRule = weekRule;
        }

        public void SetFirstDayOfWeek(DayOfWeek firstDayOfWeek)
        {
            _firstDayOfWeek = firstDayOfWeek;
        }

        public DateTime GetDateTimeForSparkline(string dateTimeCode)
        {
            DateTime date = CalendarUtils.FirstDateOfWeek(
                            int.Parse(dateTimeCode.Substring(0, 4)),
                            int.Parse(dateTimeCode.Substring(4, 2)),
                            _weekRule,
                            _firstDayOfWeek);
            // Gives the last day of the week at 23:59:59, computed as the week's first date plus
            // one week minus one day.
            return new DateTime(date.Year, date.Month, date.Day, 23, 59, 59).AddWeeks(1, _firstDayOfWeek).AddDays(-1);
        }

        public IntervalsType GetMaxDetail()
        {
            return IntervalsType.WEEK;
        }

        public Tuple<DateTime, DateTime> GetStartEndDateTimeFromCodes(string startCode, string endCode)
        {
            return new Tuple<DateTime, DateTime>(
                CalendarUtils.FirstDateOfWeek(int.Parse(startCode.Substring(0, 4)), int.Parse(startCode.Substring(4, 2)), _weekRule, _firstDayOfWeek),
                CalendarUtils.FirstDateOfWeek(int.Parse(endCode.Substring(0, 4)), int.Parse(endCode.Substring(4, 2)), _weekRule, _firstDayOfWeek).AddWeeks(1, _firstDayOfWeek));
        }

        public KeyValuePair<string, DateTime> GetKeyForLookupInDictionaryAndNextDate(DateTime date)
        {
            return new KeyValuePair<string, DateTime>(
                CalendarUtils.GetWeekCodeFromDay(date, _weekRule, _firstDayOfWeek),
                date.AddWeeks(1, _firstDayOfWeek));
        }

        public TimeSpan GetMinZoomRange()
        {
            // The minimum zoom is three weeks, and the minimum selection is one week.
            return new TimeSpan(21, 0, 0, 0);
        }

        public TimeSpan GetMinSelectionRange()
        {
            return new TimeSpan(7, 0, 0, 0);
        }
    }
}
