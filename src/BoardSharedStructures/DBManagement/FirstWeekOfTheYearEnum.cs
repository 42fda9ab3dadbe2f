/*
 * Choices for the rule that fixes the first week of a year.
 */
namespace BoardSharedStructures.DBManagement
{
    public enum FirstWeekOfTheYearEnum
    {
        OnSunday,
        OnMonday,
        ByISO,
        YearStart
    }
}
