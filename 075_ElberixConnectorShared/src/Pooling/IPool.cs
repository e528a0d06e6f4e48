using System;

namespace Elberix.Connector.Shared.Pooling
{
    /// <summary>
    /// A simple connection pool.
    /// </summary>
    /// <typeparam name="T">A type of connection that is pooled. It may be re-used if the key matches a connection string.</typeparam>
    public interface IPool<T>
    {
        /// <summary>
        /// Retrieves a pool item, if available. Otherwise, calls the supplied factory function to create one.
        /// </summary>
        /// <param name="key">A connection key to use.</param>
        /// <param name="newItemFunc">A factory method for creating the relevant pool item in the pool.</param>
        /// <returns>An item from the pool.</returns>
        IPoolItem<T> GetPoolItem(string key, Func<string, IPoolItem<T>> newItemFunc);
    }
}
