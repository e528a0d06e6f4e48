/*
 * LINQ-style helpers built on Maybe. They can wrap one item as a sequence, append one item, take
 * the first match as a Maybe, and keep only the Some results of a selector.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace ElbeRix.Flow.Server.DataSource.Util
{
    internal static class EnumerableExtensions
    {
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }

        public static IEnumerable<T> ConcatOne<T>(this IEnumerable<T> enumerable, T item)
        {
            return enumerable.Concat(item.Yield());
        }

        public static Maybe<T> FirstOrNone<T>(this IEnumerable<T> enumerable)
        {
            return enumerable.FirstOrNone(_ => true);
        }

        public static Maybe<T> FirstOrNone<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
        {
            // Take(1) stops the enumeration at the first match, so the predicate is not evaluated
            // on later items.
            var arr = enumerable.Where(predicate).Take(1).ToArray();
            if (arr.Length == 0)
            {
                // The default Maybe has no value, which makes it None.
                return default;
            }
            else
            {
                return arr[0].ToSome();
            }
        }

        public static IEnumerable<TResult> Choose<T, TResult>(this IEnumerable<T> enumerable, Func<T, Maybe<TResult>> selector)
        {
            // The null passed to Otherwise is never invoked, because only Some values get past the
            // filter.
            return enumerable.Select(selector).Where(m => m.IsSome()).Select(m => m.Otherwise(null));
        }

    }
}
