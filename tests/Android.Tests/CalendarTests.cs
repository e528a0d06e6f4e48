/*
 * Drives the calendar control directly on the main looper with an adapter that marks one day. It
 * checks how marked and unmarked days look and whether a click picks them.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using ElbeRix.Droid.CalendarControl;

namespace Android.Tests;

public class CalendarTests
{
    /// <summary>
    /// Gives Platform.Start an application class to start.
    /// </summary>
    private class App : Application;

    /// <summary>The inbox's days: the 10th of this month has tasks, no other day has.</summary>
    private class Tasks : ICalendarControlAdapter
    {
        /// <summary>
        /// Every month has a 10th and an 11th, so both days exist in the month shown whatever today
        /// is.
        /// </summary>
        public bool HasContents(DateTime date) => date.Date == new DateTime(DateTime.Today.Year, DateTime.Today.Month, 10);
        public bool IsEnabled(DateTime date) => HasContents(date);
        public bool HasUnderline(DateTime date, out Color color) { color = Color.White; return false; }
        public bool SupportUnderline() => false;
        public bool HasAsterisk(DateTime date, out Color color) { color = Color.White; return false; }
    }

    [Fact]
    public void DaysWithTasksAreMarkedAndOnlyThoseCanBePicked()
    {
        Platform.Start<App>("calendar.tests");
        var picked = new List<DateTime>();
        var month = Looper.Run(() =>
        {
            var calendar = new CalendarControl(Platform.Application, null);
            calendar.SetOnDayChangedListener(c => c.SelectedDay.IfSome(picked.Add));
            calendar.SetAdapter(new Tasks());
            return calendar.Children.OfType<MonthControl>().Single(m => m.Month.Contains(DateTime.Today));
        });
        // Each day cell carries its date in its Tag, as a Java Long of DateTime ticks. Day matches
        // that against the asked day of this month.
        TextView Day(int day) => month.FindViewById<GridLayout>(month.Resources.GetIdentifier("calendarGrid", "id", null)).Children
            .OfType<TextView>().Single(t => t.Tag is Java.Lang.Long ticks && new DateTime(ticks.Value) == new DateTime(DateTime.Today.Year, DateTime.Today.Month, day));

        Assert.Equal(200, Color.GetAlphaComponent(Day(10).CurrentTextColor));
        Assert.Equal(50, Color.GetAlphaComponent(Day(11).CurrentTextColor));

        // The adapter disables the 11th, so its click must leave picked empty.
        Looper.Run(() => Day(11).PerformClick());
        Assert.Empty(picked);
        Looper.Run(() => Day(10).PerformClick());
        Assert.Equal(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 10), picked.Single().Date);
    }
}
