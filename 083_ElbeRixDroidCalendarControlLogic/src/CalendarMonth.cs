/*
 * Models a month as a fixed grid of six seven-day week rows, built eagerly in the constructor for
 * display. CreateWeeks aligns the grid to the chosen first weekday so that the 1st falls in the
 * first row. Each CalendarWeek is tagged with this month so days spilling in from neighbouring
 * months can be flagged. Next, Previous and Range make new instances that carry the same first
 * weekday.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Droid.CalendarControl.Logic;

public class CalendarMonth
{
    private readonly DayOfWeek _firstDayOfWeek;

    public CalendarMonth(int year, int month, DayOfWeek firstDayOfWeek)
    {
        this.Year = year;
        this.Month = month;
        _firstDayOfWeek = firstDayOfWeek;
        this.Weeks = this.CreateWeeks(DateTimeConst.WeekRowCount).ToList();
    }

    public int Year { get; }

    public int Month { get; }

    public IReadOnlyList<CalendarWeek> Weeks { get; }

    public static IEnumerable<CalendarMonth> Range(DateTime from, DateTime to, DayOfWeek firstDayOfWeek)
    {
        var month = new CalendarMonth(from.Year, from.Month, firstDayOfWeek);

        // The do-while yields the from month even if to is earlier. The loop ends once the month
        // passes to's year, or passes to's month within that year.
        do
        {
            yield return month;
            month = month.Next();
        } while (month.Year <= to.Year && (month.Month <= to.Month || month.Year != to.Year));
    }

    public string Name()
    {
        return this.First().ToString("MMMM", System.Globalization.CultureInfo.CurrentCulture);
    }

    public int GetWeekIndex(int dayOfMonth)
    {
        var date = new DateTime(this.Year, this.Month, dayOfMonth);

        return this.Weeks.FirstIndexWhere(week => week.Contains(date))
            .Match(i => i, () => throw new ArgumentException("The day of month was not found in any week."));
    }

    public bool IsInsideMonth(DateTime date)
    {
        return date.Year == this.Year && date.Month == this.Month;
    }

    public DateTime GetDateTime(int dayOfMonth)
    {
        return new DateTime(this.Year, this.Month, dayOfMonth);
    }

    public CalendarMonth Next()
    {
        return this.AddMonths(1);
    }

    public CalendarMonth Previous()
    {
        return this.AddMonths(-1);
    }

    public DateTime First()
    {
        return new DateTime(this.Year, this.Month, 1);
    }

    public bool Contains(DateTime dateTime)
    {
        return dateTime.Year == this.Year && dateTime.Month == this.Month;
    }

    public IEnumerable<DateTime> Days()
    {
        return DateGenerator.InfiniteDaysFrom(this.First()).TakeWhile(this.Contains);
    }

    private IEnumerable<CalendarWeek> CreateWeeks(int numberOfWeeks)
    {
        // Stepping back six days and then forward to the first weekday lands at most six days
        // before the 1st. For example, a Wednesday 1st with Monday-first weeks starts the grid on
        // the Monday two days earlier.
        var firstWeek = this.First().AddDays(-(DateTimeConst.DaysPerWeek - 1));

        var weekStart = DateGenerator.InfiniteDaysFrom(firstWeek)
            .SkipWhile(d => d.DayOfWeek != _firstDayOfWeek)
            .First();

        return DateGenerator.InfiniteWeeksFrom(weekStart)
            .Take(numberOfWeeks)
            .Select(d => new CalendarWeek(d, this.Month));
    }

    private CalendarMonth AddMonths(int months)
    {
        // Working from the 1st avoids any day clamping, and AddMonths handles the year rollover.
        var d = this.First().AddMonths(months);
        return new CalendarMonth(d.Year, d.Month, _firstDayOfWeek);
    }
}
