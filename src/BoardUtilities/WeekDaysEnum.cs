/*
 * Days of the week, Sunday as 0 through Saturday as 6.
 */
namespace BoardUtilities
{
    public enum WeekDaysEnum
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday
    }
}
