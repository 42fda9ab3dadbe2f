/*
 * Holds the shared format strings for day, month and year codes; quarter keys also reuse the year
 * pattern.
 */
namespace BoardClientLibrary.ToolboxControls.Timebar
{
    public static class TimeBarEntityProperties
    {
        public static readonly string PATTERN_DAY = "yyyyMMdd";
        public static readonly string PATTERN_MONTH = "yyyyMM";
        public static readonly string PATTERN_YEAR = "yyyy";
    }
}
