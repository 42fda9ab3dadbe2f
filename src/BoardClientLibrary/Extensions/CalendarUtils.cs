/*
 * Week arithmetic on the invariant culture's calendar. Two maps translate the application's day
 * and first-week enums into DayOfWeek and CalendarWeekRule. Every week number here comes from
 * GetIso8601WeekOfYear, which moves days early in the week forward under FirstFourDayWeek before
 * asking the calendar. The other methods use those week numbers to list a week's seven dates,
 * build year-plus-week codes, and find the first date of a numbered week.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BoardUtilities;

namespace BoardClientLibrary
{
    public static class CalendarUtils
    {
        static Calendar cal = CultureInfo.InvariantCulture.Calendar;
        public static Dictionary<WeekDaysEnum, DayOfWeek> WeekDaysMap = new Dictionary<WeekDaysEnum, DayOfWeek>
        {
            { WeekDaysEnum.Sunday, DayOfWeek.Sunday },
            { WeekDaysEnum.Monday, DayOfWeek.Monday },
            { WeekDaysEnum.Tuesday, DayOfWeek.Tuesday },
            { WeekDaysEnum.Wednesday, DayOfWeek.Wednesday },
            { WeekDaysEnum.Thursday, DayOfWeek.Thursday },
            { WeekDaysEnum.Friday, DayOfWeek.Friday },
            { WeekDaysEnum.Saturday, DayOfWeek.Saturday }
        };

        /// <summary>
        /// OnSunday and OnMonday both map to FirstDay, so the week start must be passed separately
        /// as a DayOfWeek.
        /// </summary>
        public static Dictionary<BoardSharedStructures.DBManagement.FirstWeekOfTheYearEnum, CalendarWeekRule> WeekRulesMap = new Dictionary<BoardSharedStructures.DBManagement.FirstWeekOfTheYearEnum, CalendarWeekRule>
        {
            { BoardSharedStructures.DBManagement.FirstWeekOfTheYearEnum.OnSunday, CalendarWeekRule.FirstDay },
            { BoardSharedStructures.DBManagement.FirstWeekOfTheYearEnum.OnMonday, CalendarWeekRule.FirstDay },
            { BoardSharedStructures.DBManagement.FirstWeekOfTheYearEnum.ByISO, CalendarWeekRule.FirstFourDayWeek },
            { BoardSharedStructures.DBManagement.FirstWeekOfTheYearEnum.YearStart, CalendarWeekRule.FirstFullWeek }
        };

        public static IEnumerable<DateTime> GetWeekDaysFromDay(DateTime selectedDate, DayOfWeek firstDayOfWeek)
        {
            var days = new List<DateTime>();

            var newDate = selectedDate;
            int weekDay = (int)newDate.DayOfWeek;
            int numDaysToShift = 0;

            // Steps back one weekday at a time until the week start is reached. For example, a
            // Wednesday (3) with a Monday start (1) gives 3→2→1 and a shift of -2, so the list
            // runs from Monday to Sunday. The time of day of selectedDate is kept on each date.
            while (weekDay != (int)firstDayOfWeek)
            {
                weekDay = mod(weekDay - 1, 7);
                numDaysToShift--;
            }

            for (int i = numDaysToShift; i < numDaysToShift + 7; i++)
            {
                var date = newDate.AddDays(i);
                days.Add(date);
            }

            return days;
        }

        /// <summary>
        /// Returns a non-negative remainder for positive n, for example mod(-1, 7) = 6. For the day
        /// differences from -6 to 6 used in this class, the result is always from 0 to 6.
        /// </summary>
        public static int mod(int a, int n)
        {
            int result = a % n;
            if ((a < 0 && n > 0) || (a > 0 && n < 0))
                result += n;
            return result;
        }

        public static string GetWeekCodeFromDay(DateTime date, CalendarWeekRule rule, DayOfWeek dayOfWeek)
        {
            CultureInfo ci = CultureInfo.CurrentCulture;

            //WeekNthFormat formatted
            int weekNum = GetIso8601WeekOfYear(date, rule, dayOfWeek);
            string nth = weekNum < 10 ? weekNum.ToString("00") : weekNum.ToString(ci);

            // A December date in week 1 belongs to the next year, and a January date in week 51 or
            // later belongs to the previous year. For example, week 1 in December of year Y gives
            // Y+1 followed by "01".
            int year = weekNum == 1 && date.Month == 12 ? date.Year + 1 : weekNum > 50 && date.Month == 1 ? date.Year - 1 : date.Year;
            return year + nth;
        }

        public static DateTime FirstDateOfWeek(int year, int weekNum, CalendarWeekRule rule, DayOfWeek firstDayOfWeek)
        {
            DateTime dt = new DateTime(year, 1, 1);

            // the first day of the week of January 1st; that week is week 1 or the last of the year before
            int offsetToWeekStart = -mod(dt.DayOfWeek - firstDayOfWeek, 7);
            DateTime jan1Calendar = dt.AddDays(offsetToWeekStart);

            int iso8601Number = GetIso8601WeekOfYear(dt, rule, firstDayOfWeek);
            // If January 1st falls in week 1, week 1 starts at jan1Calendar, so the count is
            // reduced by one. Otherwise week 1 starts seven days later. For example, week 3 with
            // January 1st in week 1 gives jan1Calendar plus 14 days.
            if (iso8601Number <= 1)
            {
                weekNum--;
            }

            return jan1Calendar.AddDays(weekNum * 7);
        }

        public static DateTime FirstDateOfWeek2(int year, int weekNum, CalendarWeekRule rule, DayOfWeek firstDayOfWeek)
        {
            int[] weekOffsets = new int[] { -1, 0, 1, -2, 2 };
            System.DateTime jan1 = new System.DateTime(year, 1, 1);

            // Tries January 1st plus 7·(weekNum−1), then 7·weekNum, 7·(weekNum+1), 7·(weekNum−2)
            // and 7·(weekNum+2), in that order. The first probe whose week number equals weekNum
            // is used. If none match, the method falls back to FirstDateOfWeek.
            for (int i = 0; i < weekOffsets.Count(); i++)
            {
                DateTime computed = jan1.AddDays(7 * (weekNum + weekOffsets[i]));
                int computedWeek = GetIso8601WeekOfYear(computed, rule, firstDayOfWeek);
                if (computedWeek == weekNum)
                {
                    // computed has the week day of January 1st: go back to the first day of its week
                    return computed.AddDays(-mod(computed.DayOfWeek - firstDayOfWeek, 7));
                }
            }
            return FirstDateOfWeek(year, weekNum, rule, firstDayOfWeek);
        }

        public static int GetIso8601WeekOfYear(DateTime time, CalendarWeekRule rule, DayOfWeek firstDayOfWeek)
        {
            // Seriously cheat.  If its Monday, Tuesday or Wednesday, then it'll 
            // be the same week# as whatever Thursday, Friday or Saturday are,
            // and we always get those right
            DayOfWeek day = cal.GetDayOfWeek(time);
            // Only the first three days of the week are moved, and only under FirstFourDayWeek.
            // The calendar then evaluates a later day of the same week, so the moved day gets the
            // week number of that later day. All other rules pass the date unchanged.
            if (mod(day - firstDayOfWeek, 7) < 3 && rule == CalendarWeekRule.FirstFourDayWeek)
            {
                time = time.AddDays(3);
            }

            // Return the week of our adjusted day            
            return cal.GetWeekOfYear(time, rule, firstDayOfWeek);
        }
    }
}
