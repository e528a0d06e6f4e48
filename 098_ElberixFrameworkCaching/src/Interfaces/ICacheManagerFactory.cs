/*
 * Abstraction for creating a cache manager for reference type T.
 */
using CacheManager.Core;

namespace Elberix.Framework.Caching.Interfaces
{
    public interface ICacheManagerFactory<T>
        where T : class
    {
        ICacheManager<T> Create();
    }
}
