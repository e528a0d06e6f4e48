/*
 * Lazily yields the elements of an async sequence found at given zero-based positions, optionally
 * mapping each one, from either a synchronous or an asynchronous index list. Both overloads
 * deduplicate and sort the indices. They then walk the sequence and the indices together in one
 * pass, yielding an item when its position equals the current index and advancing the index.
 * Output follows position order, not the order the indices were given. Reading stops once the last
 * index is matched, so the sequence is consumed only up to the largest index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Framework.Util
{
    public static class AsyncEnumerableExtensions
    {

        public static IAsyncEnumerable<T> ElementsAtAsync<T>(this IAsyncEnumerable<T> seq, IEnumerable<int> indices) =>
                ElementsAtAsync(seq, indices, x => x);

        public static async IAsyncEnumerable<TOut> ElementsAtAsync<T, TOut>(this IAsyncEnumerable<T> seq, IEnumerable<int> indices,
            Func<T, TOut> transformation)
        {
            // Example: indices {4, 1, 4} become 1, 4, so the item at position 1 comes out before
            // the one at position 4. The index source is enumerated twice, once by Any and once
            // for the walk.
            var orderedIndices = indices.Distinct().OrderBy(x => x);
            if (!orderedIndices.Any())
                yield break;

            using (var indexEnumerator = orderedIndices.GetEnumerator())
            {
                // Positions on the first wanted index; the Any check above guarantees there is
                // one.
                indexEnumerator.MoveNext();
                await using (var seqEnumerator = seq.GetAsyncEnumerator())
                {
                    // Starting at -1 lets the pre-increment below give position 0 to the first
                    // item.
                    var i = -1;
                    while (await seqEnumerator.MoveNextAsync())
                    {
                        var item = seqEnumerator.Current;
                        if (++i == indexEnumerator.Current)
                        {
                            yield return transformation(item);
                            // With no indices left, the walk stops so the rest of the sequence is
                            // never read. Indices past the sequence's end simply yield nothing.
                            if (!indexEnumerator.MoveNext())
                                break;
                        }
                    }
                }
            }
        }

        public static IAsyncEnumerable<T> ElementsAtAsync<T>(this IAsyncEnumerable<T> seq, IAsyncEnumerable<int> indices) =>
            ElementsAtAsync(seq, indices, x => x);

        public static async IAsyncEnumerable<TOut> ElementsAtAsync<T, TOut>(this IAsyncEnumerable<T> seq, IAsyncEnumerable<int> indices,
            Func<T, TOut> transformation)
        {
            // Same algorithm as the synchronous-index overload, using async LINQ operators over
            // the index stream.
            var orderedIndices = indices.Distinct().OrderBy(x => x);
            if (!await orderedIndices.AnyAsync())
                yield break;

            await using (var indexEnumerator = orderedIndices.GetAsyncEnumerator())
            {
                await indexEnumerator.MoveNextAsync();
                await using (var seqEnumerator = seq.GetAsyncEnumerator())
                {
                    var i = -1;
                    while (await seqEnumerator.MoveNextAsync())
                    {
                        var item = seqEnumerator.Current;
                        if (++i == indexEnumerator.Current)
                        {
                            yield return transformation(item);
                            if (!await indexEnumerator.MoveNextAsync())
                                break;
                        }
                    }
                }
            }
        }
    }
}
