/*
 * Reads the -entity, -from and -to arguments, picks the period properties for the entity, and
 * turns the two codes into a date range. It then steps from period to period, each step giving the
 * next start date, and prints one tab-separated line per period.
 */
using System;
using System.Collections.Generic;
using BoardClientLibrary;
using BoardClientLibrary.ToolboxControls.Timebar;

namespace BoardTimeBarExample
{
    /// <summary>
    /// Lists the periods of a time-bar range as the time bar finds its elements:
    /// BoardTimeBarExample.exe -entity month -from 201801 -to 201803
    /// </summary>
    public static class Program
    {
        private static readonly Dictionary<string, ITimeBarEntityProperties> Periods = new Dictionary<string, ITimeBarEntityProperties>
        {
            { "day", new DayProperties() },
            { "week", new WeekProperties() },
            { "month", new MonthProperties() },
            { "quarter", new QuarterProperties() },
            { "year", new YearProperties() }
        };

        public static int Main(string[] args)
        {
            var arguments = new CommandLineArguments(args);
            string entity = arguments["entity"], from = arguments["from"], to = arguments["to"];
            // A null argument, or an entity outside the five keys of Periods, ends the program
            // with exit code 1.
            if (entity == null || from == null || to == null || !Periods.ContainsKey(entity))
            {
                Console.Error.WriteLine("usage: BoardTimeBarExample.exe -entity day|week|month|quarter|year -from CODE -to CODE");
                return 1;
            }

            ITimeBarEntityProperties period = Periods[entity];
            Tuple<DateTime, DateTime> range = period.GetStartEndDateTimeFromCodes(from, to);
            // The range's end is exclusive: the loop stops once a period's start reaches it.
            for (DateTime start = range.Item1; start < range.Item2;)
            {
                KeyValuePair<string, DateTime> keyAndNext = period.GetKeyForLookupInDictionaryAndNextDate(start);
                Console.WriteLine("{0}\t{1:yyyy-MM-dd}\t{2:yyyy-MM-dd}", keyAndNext.Key, start, period.GetDateTimeForSparkline(keyAndNext.Key));
                start = keyAndNext.Value;
            }
            return 0;
        }
    }
}
