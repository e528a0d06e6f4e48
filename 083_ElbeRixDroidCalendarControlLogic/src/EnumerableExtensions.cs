using System;
using System.Collections.Generic;

namespace ElbeRix.Droid.CalendarControl.Logic;

public static class EnumerableExtensions
{
    /// <summary>
    /// Returns the zero-based index of the first matching element and stops there. Returns an empty
    /// Maybe when nothing matches or the sequence is empty.
    /// </summary>
    public static Maybe<int> FirstIndexWhere<T>(this IEnumerable<T> seq, Func<T, bool> predicate)
    {
        var index = 0;

        foreach (var t in seq)
        {
            if (predicate(t))
                return new Maybe<int>(index);
            index++;
        }

        return new Maybe<int>();
    }
}
