// Stand-in for the NHibernate.Caches.CoreMemoryCache package, which NuGet does not serve here. It
// holds only what 021 Elberix.Flow.Client.Portal2.DAL uses: CoreMemoryCacheProvider as the
// second-level and query cache provider. Each region keeps its items in its own MemoryCache
// (Microsoft.Extensions.Caching.Memory) with a sliding expiration, 300 seconds unless the
// "expiration" or "cache.default_expiration" property gives another number of seconds.
using Microsoft.Extensions.Caching.Memory;
using NHibernate.Cache;

namespace NHibernate.Caches.CoreMemoryCache;

public class CoreMemoryCacheProvider : ICacheProvider
{
    public ICache BuildCache(string regionName, IDictionary<string, string> properties)
    {
        return new CoreMemoryCache(regionName, properties);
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

public class CoreMemoryCache : CacheBase
{
    private readonly MemoryCache cache = new MemoryCache(new MemoryCacheOptions());
    private readonly TimeSpan expiration;

    public CoreMemoryCache(string regionName, IDictionary<string, string> properties)
    {
        RegionName = regionName;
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

    public override object Get(object key)
    {
        return cache.Get(key);
    }

    public override void Put(object key, object value)
    {
        cache.Set(key, value, new MemoryCacheEntryOptions { SlidingExpiration = expiration });
    }

    public override void Remove(object key)
    {
        cache.Remove(key);
    }

    public override void Clear()
    {
        cache.Clear();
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
}
