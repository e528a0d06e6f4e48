/*
 * Supplies default ICacheSettings values: if nothing is changed, the factory builds an in-memory
 * cache with 10-minute sliding expiration under the instance name "Default".
 */
using Elberix.Framework.Caching.Extensions;
using Elberix.Framework.Caching.Interfaces;
using System;

namespace Elberix.Framework.Caching.Providers
{
    public class CacheSettings : ICacheSettings
    {
        public TimeSpan DefaultCacheExpiration { get; set; } = TimeSpan.FromMinutes(10);
        public TimeSpan AlternativeCacheExpiration { get; set; } = TimeSpan.FromMinutes(1);
        public string ExternalServerUrl { get; set; }
        /// <summary>
        /// 6379 is the standard Redis port, while ExternalServerUrl has no default value.
        /// </summary>
        public int ExternalServerPort { get; set; } = 6379;
        public string ExternalServerPassword { get; set; }
        public bool IsCacheSliding { get; set; } = true;
        public bool UseOnlyDistributedCache { get; set; }
        public string DistributedCachePassword { get; set; }
        public bool DistributedCacheSsl { get; set; }
        public string DistributedCachePlatform { get; set; } = "Redis";
        public string DefaultCacheRegion { get; set; } = "default";
        public string InstanceNameCache { get; set; }
    }


}
