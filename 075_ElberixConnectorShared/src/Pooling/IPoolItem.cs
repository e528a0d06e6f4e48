using System;

namespace Elberix.Connector.Shared.Pooling
{
    /// <summary>
    /// An item in a pool, wrapping the actual connection object. Note that the connection object is NOT disposed when disposing this pool item. It is merely "released" back to the pool for future use.
    /// </summary>
    /// <typeparam name="T">The type of the pooled connection itself.</typeparam>
    public interface IPoolItem<T> : IDisposable
    {
        /// <summary>
        /// The connection wrapped by this pool item.
        /// </summary>
        T Connection { get; set; }

        /// <summary>
        /// An identifier string for the connection in this item. Functionally this is pretty much a connection string.
        /// </summary>
        string Key { get; set; }

        /// <summary>
        /// The time when this pool item was created.
        /// </summary>
        DateTime CreationTime { get; set; }

        /// <summary>
        /// The last time this pool item was accessed.
        /// </summary>
        DateTime LastUsageTime { get; set; }

        /// <summary>
        /// Indicates whether this item is currently in use (by consumer code).
        /// If true, this item is not available for use (but may be swept with "IsTooOld").
        /// </summary>
        bool IsInUse { get; set; }

        /// <summary>
        /// Is the underlying connection considered broken (should not be reused)
        /// </summary>
        bool IsBroken { get; set; }

        /// <summary>
        /// Indicates that this item has been sitting unused for too long, time to dispose it.
        /// </summary>
        bool IsTooOld { get; }
    }
}
