// Stand-in for the NHibernate.Caches.SysCache package, which NuGet does not serve here. It holds only
// what 104 ElbeRix.Portal.DAL uses: SysCacheProvider as the second-level and query cache provider. Each
// region keeps its items in its own System.Runtime.Caching.MemoryCache with a sliding expiration, 300
// seconds unless the "expiration" or "cache.default_expiration" property gives another number of seconds.
using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using NHibernate.Cache;

namespace NHibernate.Caches.SysCache
{
    public class SysCacheProvider : ICacheProvider
    {
        public ICache BuildCache(string regionName, IDictionary<string, string> properties)
        {
            return new SysCache(regionName, properties);
        }

        public long NextTimestamp()
        {
            return Timestamper.Next();
        }

        public void Start(IDictionary<string, string> properties)
        {
        }

        public void Stop()
        {
        }
    }

    public class SysCache : CacheBase
    {
        private readonly MemoryCache cache;
        private readonly TimeSpan expiration;

        public SysCache(string regionName, IDictionary<string, string> properties)
        {
            RegionName = regionName;
            cache = new MemoryCache("NHibernate-" + regionName);
            var seconds = 300;
            if (properties != null
                && (properties.TryGetValue("expiration", out var value) || properties.TryGetValue("cache.default_expiration", out value)))
            {
                seconds = int.Parse(value);
            }
            expiration = TimeSpan.FromSeconds(seconds);
        }

        public override string RegionName { get; }

        /// <summary>
        /// Lock time out: one minute, in timestamp units.
        /// </summary>
        public override int Timeout => Timestamper.OneMs * 60000;

        // MemoryCache keys are strings: a key's text with its type tells keys apart.
        private static string Key(object key) => key.GetType().FullName + "#" + key;

        public override object Get(object key)
        {
            return cache.Get(Key(key)) is Entry entry && Equals(entry.Key, key) ? entry.Value : null;
        }

        public override void Put(object key, object value)
        {
            cache.Set(Key(key), new Entry { Key = key, Value = value }, new CacheItemPolicy { SlidingExpiration = expiration });
        }

        public override void Remove(object key)
        {
            cache.Remove(Key(key));
        }

        public override void Clear()
        {
            cache.Trim(100);
        }

        public override void Destroy()
        {
            cache.Dispose();
        }

        /// <summary>
        /// One process holds the cache, so there is nothing to lock.
        /// </summary>
        public override object Lock(object key)
        {
            return null;
        }

        public override void Unlock(object key, object lockValue)
        {
        }

        public override long NextTimestamp()
        {
            return Timestamper.Next();
        }

        private class Entry
        {
            public object Key;
            public object Value;
        }
    }
}
