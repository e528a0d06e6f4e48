using System.Runtime;
using System.Runtime.Versioning;
using System.Threading;

namespace ElbeRix.Flow.Client.SharedWebComponents.Components;

/// <summary>
/// Provides a description of a request for items to be supplied by a <see cref="InfiniteScrolling{TItem}"/>.
/// </summary>
public sealed class InfiniteScrollingItemsProviderRequest
{
    /// <summary>
    /// Constructs an instance of <see cref="InfiniteScrollingItemsProviderRequest" />.
    /// </summary>
    /// <param name="cancellationToken">A <see cref="System.Threading.CancellationToken"/> that indicates when a request is no longer wanted.</param>
    public InfiniteScrollingItemsProviderRequest(CancellationToken cancellationToken)
    {
        // One token per request, so a newer request can cancel an older fetch that is still
        // running.
        CancellationToken = cancellationToken;
    }

    /// <summary>
    /// Gets a <see cref="System.Threading.CancellationToken"/> that indicates when the request has been cancelled.
    /// </summary>
    public CancellationToken CancellationToken { get; }
}
