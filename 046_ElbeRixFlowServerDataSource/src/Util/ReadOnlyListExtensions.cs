/*
 * Index-based helpers for read-only lists: a lazy skip, and a grouping of adjacent items that
 * share a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace ElbeRix.Flow.Server.DataSource.Util
{
    public static class ReadOnlyListExtensions
    {
        /// <summary>
        /// Lazy. Any count outside 0 to Count-1 yields nothing. This differs from Enumerable.Skip,
        /// which treats a negative count as zero and returns every item.
        /// </summary>
        public static IEnumerable<T> ListSkip<T>(this IReadOnlyList<T> list, int count)
        {
            if (count >= list.Count)
            {
                yield break;
            }
            if (count < 0)
            {
                yield break;
            }
            for (var i = count; i < list.Count; ++i)
            {
                yield return list[i];
            }
        }

        /// <summary>
        /// Groups only consecutive items with equal keys. For example, keys A,A,B,A give A(2),
        /// B(1), A(1). Each group holds the index at which its run starts and re-reads the list
        /// whenever it is enumerated.
        /// </summary>
        public static IEnumerable<IGrouping<TKey, T>> SpanGroupBy<T, TKey>(this IReadOnlyList<T> ts, Func<T, TKey> getKey) where TKey : IEquatable<TKey>
        {

            int index = 0;

            using (var enumerator = ts.AsEnumerable().GetEnumerator())
            {
                var needRead = enumerator.MoveNext();
                while (needRead)
                {
                    var key = getKey(enumerator.Current);
                    yield return new Span<TKey, T>(key, ts.ListSkip(index).TakeWhile(v => getKey(v).Equals(key)));
                    ++index;
                    // Advances past the rest of the current run, counting index so that the next
                    // group starts at the first item with a different key.
                    while ((needRead = enumerator.MoveNext()) && getKey(enumerator.Current).Equals(key))
                    {
                        ++index;
                    }
                }
            }
        }
    }
}
