/*
 * Configuration contract that CacheManagerFactory reads to choose in-memory or Redis caching, the
 * expiration mode and lifetime, and the Redis endpoint, password and SSL. Every property is
 * read-write, and the factory does write InstanceNameCache back.
 */
using System;

namespace Elberix.Framework.Caching.Interfaces
{
    public interface ICacheSettings
    {
        TimeSpan DefaultCacheExpiration { get; set; }
        TimeSpan AlternativeCacheExpiration { get; set; }
        string ExternalServerUrl { get; set; }
        int ExternalServerPort { get; set; }
        bool IsCacheSliding { get; set; }
        bool UseOnlyDistributedCache { get; set; }
        string DistributedCachePassword { get; set; }
        bool DistributedCacheSsl { get; set; }
        string DistributedCachePlatform { get; set; }
        string DefaultCacheRegion { get; set; }
        string InstanceNameCache { get; set; }
    }


}
