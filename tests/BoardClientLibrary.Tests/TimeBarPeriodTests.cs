/*
 * Checks the time bar's period types, one test per type, and the calendar week helpers. Each
 * period type turns codes into a date range and keys, and each week code has to carry the year its
 * week belongs to, which is not always the year of the date.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BoardClientLibrary.ToolboxControls.Timebar;
using Xunit;

namespace BoardClientLibrary.Tests
{
    public class TimeBarPeriodTests
    {
        /// <summary>
        /// The end of the range is the start of the period after to, the sparkline date is the last
        /// second of from, and the key lookup returns from's code with the start of the next
        /// period.
        /// </summary>
        private static void AssertPeriod(ITimeBarEntityProperties period, IntervalsType detail, string from, string to,
            DateTime start, DateTime end, DateTime sparkline, string key, DateTime next, int minZoomDays, int minSelectionDays)
        {
            Assert.Equal(detail, period.GetMaxDetail());
            Assert.Equal(Tuple.Create(start, end), period.GetStartEndDateTimeFromCodes(from, to));
            Assert.Equal(sparkline, period.GetDateTimeForSparkline(from));
            Assert.Equal(new KeyValuePair<string, DateTime>(key, next), period.GetKeyForLookupInDictionaryAndNextDate(start));
            Assert.Equal(TimeSpan.FromDays(minZoomDays), period.GetMinZoomRange());
            Assert.Equal(TimeSpan.FromDays(minSelectionDays), period.GetMinSelectionRange());
        }

        [Fact]
        public void Day()
        {
            // 20180301 is the last day, so the range ends at 2018-03-02; the smallest zoom is 3
            // days and the smallest selection 1 day.
            AssertPeriod(new DayProperties(), IntervalsType.DAY, "20180228", "20180301",
                new DateTime(2018, 2, 28), new DateTime(2018, 3, 2), new DateTime(2018, 2, 28, 23, 59, 59),
                "20180228", new DateTime(2018, 3, 1), 3, 1);
        }

        [Fact]
        public void Week()
        {
            // Week 2 of 2018 starts on Sunday 7 January under the default first day, and the range
            // runs to the Sunday after week 3.
            AssertPeriod(new WeekProperties(), IntervalsType.WEEK, "201802", "201803",
                new DateTime(2018, 1, 7), new DateTime(2018, 1, 21), new DateTime(2018, 1, 13, 23, 59, 59),
                "201802", new DateTime(2018, 1, 14), 21, 7);
        }

        [Theory]
        [InlineData("201751", "201803", "201751 201752 201801 201802 201803")]
        [InlineData("202051", "202103", "202051 202052 202053 202101 202102 202103")]
        public void WeekKeysFollowTheirCodesAcrossTheYearEnd(string from, string to, string keys)
        {
            var week = new WeekProperties();
            Tuple<DateTime, DateTime> range = week.GetStartEndDateTimeFromCodes(from, to);
            var found = new List<string>();
            // Walks the range one period at a time, using each key's next date as the following
            // start, and collects the keys.
            for (DateTime start = range.Item1; start < range.Item2; start = week.GetKeyForLookupInDictionaryAndNextDate(start).Value)
            {
                // The second case shows that 2020 has a week 53 under the default rules, and that
                // the keys then go on from 202101.
                found.Add(week.GetKeyForLookupInDictionaryAndNextDate(start).Key);
            }
            Assert.Equal(keys, string.Join(" ", found));
        }

        [Fact]
        public void AWeekOfAMondayCalendarStartsOnItsMonday()
        {
            var week = new WeekProperties();
            week.SetFirstDayOfWeek(DayOfWeek.Monday);

            // With Monday as the first day, weeks 11 to 12 of 2019 run from 11 March up to, but
            // not including, 25 March.
            Assert.Equal(Tuple.Create(new DateTime(2019, 3, 11), new DateTime(2019, 3, 25)), week.GetStartEndDateTimeFromCodes("201911", "201912"));
        }

        [Theory]
        [InlineData(2019, 11, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday, "2019-03-11")]
        [InlineData(2020, 1, CalendarWeekRule.FirstDay, DayOfWeek.Sunday, "2019-12-29")]
        public void TheFirstDateOfAWeekIsItsFirstDay(int year, int weekNum, CalendarWeekRule rule, DayOfWeek firstDay, string date)
        {
            Assert.Equal(DateTime.Parse(date), CalendarUtils.FirstDateOfWeek(year, weekNum, rule, firstDay));
            // The two implementations must agree: 11 March 2019 under the four-day rule with
            // Monday, and 29 December 2019 as week 1 of 2020 under the first-day rule with Sunday.
            Assert.Equal(DateTime.Parse(date), CalendarUtils.FirstDateOfWeek2(year, weekNum, rule, firstDay));
        }

        [Fact]
        public void Month()
        {
            // February to March 2018 ends at 1 April; the smallest zoom is 90 days and the
            // smallest selection 28 days.
            AssertPeriod(new MonthProperties(), IntervalsType.MONTH, "201802", "201803",
                new DateTime(2018, 2, 1), new DateTime(2018, 4, 1), new DateTime(2018, 2, 28, 23, 59, 59),
                "201802", new DateTime(2018, 3, 1), 90, 28);
        }

        [Fact]
        public void Quarter()
        {
            // Code 201804 starts on 1 October 2018 and 201901 ends at 1 April 2019.
            AssertPeriod(new QuarterProperties(), IntervalsType.QUARTER, "201804", "201901",
                new DateTime(2018, 10, 1), new DateTime(2019, 4, 1), new DateTime(2018, 12, 31, 23, 59, 59),
                "201804", new DateTime(2019, 1, 1), 270, 90);
        }

        [Fact]
        public void Year()
        {
            // 2016 to 2018 ends at 1 January 2019; the smallest zoom is 1095 days and the smallest
            // selection 364 days.
            AssertPeriod(new YearProperties(), IntervalsType.YEAR, "2016", "2018",
                new DateTime(2016, 1, 1), new DateTime(2019, 1, 1), new DateTime(2016, 12, 31, 23, 59, 59),
                "2016", new DateTime(2017, 1, 1), 1095, 364);
        }

        [Theory]
        [InlineData(2018, 3, 15, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday, "201811")]
        [InlineData(2018, 12, 31, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday, "201901")]
        [InlineData(2021, 1, 1, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday, "202053")]
        [InlineData(2018, 12, 31, CalendarWeekRule.FirstDay, DayOfWeek.Sunday, "201853")]
        public void TheWeekCodeTakesTheYearOfItsWeek(int year, int month, int day, CalendarWeekRule rule, DayOfWeek firstDay, string code)
        {
            // Under the four-day rule with Monday, 31 December 2018 falls in week 1 of 2019 and 1
            // January 2021 in week 53 of 2020; under the first-day rule with Sunday, 31 December
            // 2018 stays 201853.
            Assert.Equal(code, CalendarUtils.GetWeekCodeFromDay(new DateTime(year, month, day), rule, firstDay));
        }
    }
}
