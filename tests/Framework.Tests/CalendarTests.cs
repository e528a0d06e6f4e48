using ElbeRix.Droid.CalendarControl.Logic;

namespace Framework.Tests;

public class CalendarTests
{
    [Fact]
    public void MonthGridStartsOnFirstDayOfWeekAndHasIsoWeek()
    {
        // 1 February 2024 is a Thursday.
        var month = new CalendarMonth(2024, 2, DayOfWeek.Monday);

        Assert.Equal(6, month.Weeks.Count);
        Assert.Equal(new DateTime(2024, 1, 29), month.Weeks[0].Dates[0]);
        Assert.Equal(4, month.GetWeekIndex(29));
        Assert.Equal(5, month.Weeks[0].GetIso8601WeekOfYear());
        // April 2024 starts on a Monday, so no leading days.
        Assert.Equal(new DateTime(2024, 4, 1), new CalendarMonth(2024, 4, DayOfWeek.Monday).Weeks[0].Dates[0]);
    }
}
