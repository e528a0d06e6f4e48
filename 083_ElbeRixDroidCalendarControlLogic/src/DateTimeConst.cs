/*
 * Shared grid sizes: days per week row and week rows per displayed month.
 */
namespace ElbeRix.Droid.CalendarControl.Logic;

internal static class DateTimeConst
{
    public static readonly int DaysPerWeek = 7;
    public static readonly int WeekRowCount = 6;
}
