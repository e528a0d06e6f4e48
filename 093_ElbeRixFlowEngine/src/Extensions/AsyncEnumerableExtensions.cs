/*
 * Drains an async sequence into an immutable hash set, checking the cancellation token while
 * iterating, and builds the final set in one step.
 */
using System.Collections.Immutable;

namespace ElbeRix.Flow.Engine.Extensions;

internal static class AsyncEnumerableExtensions
{
    public static async ValueTask<ImmutableHashSet<TSource>> ToImmutableHashSetAsync<TSource>(
        this IAsyncEnumerable<TSource> source,
        CancellationToken cancellationToken = default)
    {
        var builder = ImmutableHashSet.CreateBuilder<TSource>();

        await foreach (var item in source.WithCancellation(cancellationToken))
        {
            // Duplicate items are dropped silently.
            builder.Add(item);
        }

        return builder.ToImmutable();
    }
}
