/*
 * Produces endless, lazily evaluated date sequences stepping by one day or one week. Callers must
 * bound them with Take, TakeWhile or First, because enumeration never ends on its own.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Droid.CalendarControl.Logic;

internal static class DateGenerator
{
    public static IEnumerable<DateTime> InfiniteDaysFrom(DateTime dateTime)
    {
        return InfiniteFrom(dateTime, d => d.AddDays(1));
    }

    public static IEnumerable<DateTime> InfiniteWeeksFrom(DateTime dateTime)
    {
        return InfiniteFrom(dateTime, d => d.AddDays(DateTimeConst.DaysPerWeek));
    }

    private static IEnumerable<DateTime> InfiniteFrom(DateTime dateTime, Func<DateTime, DateTime> next)
    {
        while (true)
        {
            yield return dateTime;
            dateTime = next(dateTime);
        }
        // ReSharper disable once IteratorNeverReturns
    }
}
