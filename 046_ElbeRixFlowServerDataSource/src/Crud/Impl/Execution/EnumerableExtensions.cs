/*
 * Adds a sort key in the chosen direction: an already ordered sequence gets it as a tie-breaking
 * key, and any other sequence is ordered by it from scratch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution
{
    internal static class EnumerableExtensions
    {
        public static IOrderedEnumerable<TSource> OrderOrThenBy<TSource, TKey>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector,
            bool asc)
        {
            // The cast is null for unordered input, and that is the only case that reaches the ??
            // fallback.
            var sourceAsOrdered = source as IOrderedEnumerable<TSource>;
            if (asc)
            {
                return sourceAsOrdered?.ThenBy(keySelector) ??
                    source.OrderBy(keySelector);
            }
            else
            {
                return sourceAsOrdered?.ThenByDescending(keySelector) ??
                    source.OrderByDescending(keySelector);
            }
        }
    }
}
