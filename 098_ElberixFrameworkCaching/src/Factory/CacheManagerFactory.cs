/*
 * Builds a CacheManager instance from ICacheSettings in one of two layouts: an in-process
 * System.Runtime.Caching handle, or, when UseOnlyDistributedCache is set, a Redis handle with JSON
 * serialization. Both layouts share the same expiration mode and lifetime. Each Create call builds
 * a new manager from the settings values as they are at that moment, so later changes to the
 * settings object do not reach managers already built.
 */
using CacheManager.Core;
using Elberix.Framework.Caching.Interfaces;

namespace Elberix.Framework.Caching.Factory
{
    public class CacheManagerFactory<T> : ICacheManagerFactory<T>
        where T : class
    {
        private readonly ICacheSettings _settings;

        public CacheManagerFactory(
            ICacheSettings settings
            )
        {
            _settings = settings;
        }

        public ICacheManager<T> Create()
        {
            return CacheFactory.Build<T>(options =>
            {
                // An empty instance name is written back into the shared settings object as
                // "Default", so every other holder of that object sees this change.
                if (string.IsNullOrEmpty(_settings.InstanceNameCache))
                {
                    _settings.InstanceNameCache = "Default";
                }

                if (!_settings.UseOnlyDistributedCache)
                {
                    // Expiration applies per item; sliding mode restarts the timer on each read,
                    // absolute mode expires the item after the configured lifetime.
                    options.WithSystemRuntimeCacheHandle(_settings.InstanceNameCache)
                                    .WithExpiration(_settings.IsCacheSliding ? ExpirationMode.Sliding : ExpirationMode.Absolute,
                                    _settings.DefaultCacheExpiration);
                }

                if (_settings.UseOnlyDistributedCache)
                {
                    // The configuration key here and the handle name in WithRedisCacheHandle are
                    // both InstanceNameCache, and the handle finds its Redis connection through
                    // that matching key.
                    options.WithRedisConfiguration(_settings.InstanceNameCache, redisConfig =>
                    {
                        redisConfig.WithEndpoint(_settings.ExternalServerUrl, _settings.ExternalServerPort)
                        .WithDatabase(0);

                        //Adding password depends on the redis server configuration file
                        if (!string.IsNullOrEmpty(_settings.DistributedCachePassword))
                        {
                            redisConfig.WithPassword(_settings.DistributedCachePassword);
                        }
                        if (_settings.DistributedCacheSsl)
                        {
                            redisConfig.WithSsl();
                        }
                    })
                    .WithMaxRetries(3)
                    .WithRetryTimeout(50)
                    .WithJsonSerializer()
                    .WithUpdateMode(CacheUpdateMode.Up)
                    .WithRedisCacheHandle(_settings.InstanceNameCache)
                    .WithExpiration(_settings.IsCacheSliding ? ExpirationMode.Sliding : ExpirationMode.Absolute,
                                   _settings.DefaultCacheExpiration);
                }
            });
        }
    }
}
