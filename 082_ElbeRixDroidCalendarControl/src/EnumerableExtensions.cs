/*
 * Enumeration helpers that act on each element, with or without its index, or return the first
 * match as a Maybe.
 */
using ElbeRix.Droid.CalendarControl.Logic;
using System;
using System.Collections.Generic;

namespace ElbeRix.Droid.CalendarControl
{
    static class EnumerableExtensions
    {
        /// <summary>
        /// The index passed to the action starts at zero and counts every element.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> seq, Action<T, int> action)
        {
            int index = 0;

            foreach (var it in seq)
            {
                action(it, index);
                index++;
            }
        }

        public static void ForEach<T>(this IEnumerable<T> seq, Action<T> action)
        {
            foreach (var it in seq)
            {
                action(it);
            }
        }

        /// <summary>
        /// Stops at the first match; when nothing matches, including an empty sequence, it returns
        /// an empty Maybe.
        /// </summary>
        public static Maybe<T> FirstOrNone<T>(this IEnumerable<T> seq, Func<T, bool> predicate)
        {
            foreach (var it in seq)
            {
                if (predicate(it))
                {
                    return new Maybe<T>(it);
                }
            }

            return new Maybe<T>();
        }
    }
}
