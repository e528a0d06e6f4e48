/*
 * A row of seven consecutive dates from any start day, remembering the month it was built for so
 * cells outside that month can be told apart. Day ordinals are zero-based positions 0 to 6 in
 * Dates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ElbeRix.Droid.CalendarControl.Logic;

public class CalendarWeek
{
    private readonly int _month;

    public CalendarWeek(DateTime startDate, int month)
    {
        this.Dates = DateGenerator.InfiniteDaysFrom(startDate.Date).Take(DateTimeConst.DaysPerWeek).ToList();
        _month = month;
    }

    public IReadOnlyList<DateTime> Dates { get; }

    public DateTime GetDay(int dayOrdinal)
    {
        this.ThrowIfDayOrdinalOutOfBounds(dayOrdinal);
        return this.Dates[dayOrdinal];
    }

    public int GetIso8601WeekOfYear()
    {
        var dt = this.Dates.First();
        var day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(dt);
        // For rows starting Monday to Wednesday, moving three days ahead lands on Thursday to
        // Saturday of the same Monday-based week. This avoids the year-end cases where
        // GetWeekOfYear differs from ISO numbering.
        if (day is >= DayOfWeek.Monday and <= DayOfWeek.Wednesday)
            dt = dt.AddDays(3);

        return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(
            dt,
            CalendarWeekRule.FirstFourDayWeek,
            DayOfWeek.Monday);
    }

    public Maybe<int> GetDayOrdinal(int dayOfMonth)
    {
        // Day numbers cannot repeat within seven consecutive days, so at most one index matches.
        // The month is not checked.
        return this.Dates.FirstIndexWhere(d => d.Day == dayOfMonth);
    }

    public bool IsInsideMonth(int dayOrdinal)
    {
        return this.GetDay(dayOrdinal).Month == _month;
    }

    public bool Contains(DateTime date)
    {
        return this.Dates.Contains(date.Date);
    }

    private void ThrowIfDayOrdinalOutOfBounds(int dayOrdinal)
    {
        if (dayOrdinal is < 0 or > 6)
            throw new InvalidDayOrdinalException();
    }
}
