// Stand-in for the CacheManager packages (Core, SystemRuntimeCaching, StackExchange.Redis,
// Serialization.Json), which NuGet does not serve here. It holds only the members that
// 098 Elberix.Framework.Caching calls. The in-process handle keeps items in memory with the
// configured expiration. No Redis can be had here: a manager built with a Redis handle throws
// NotSupportedException, and the Redis-only settings are taken and ignored.
using System.Collections.Concurrent;

namespace CacheManager.Core;

public enum ExpirationMode
{
    Default,
    None,
    Sliding,
    Absolute
}

public enum CacheUpdateMode
{
    None,
    Up
}

public interface ICacheManager<TCacheValue>
{
    TCacheValue this[string key] { get; set; }

    void Put(string key, TCacheValue value);
}

public static class CacheFactory
{
    public static ICacheManager<TCacheValue> Build<TCacheValue>(Action<ConfigurationBuilderCachePart> settings)
    {
        var part = new ConfigurationBuilderCachePart();
        settings(part);

        if (part.Handle == null)
        {
            throw new InvalidOperationException("No cache handle was configured.");
        }

        if (part.Handle.IsRedis)
        {
            throw new NotSupportedException("The CacheManager stand-in has no Redis handle.");
        }

        return new MemoryCacheManager<TCacheValue>(part.Handle.Mode, part.Handle.Timeout);
    }
}

public class ConfigurationBuilderCachePart
{
    internal ConfigurationBuilderCacheHandlePart Handle { get; private set; }

    public ConfigurationBuilderCacheHandlePart WithSystemRuntimeCacheHandle(string instanceName)
        => Handle = new ConfigurationBuilderCacheHandlePart(false);

    public ConfigurationBuilderCacheHandlePart WithRedisCacheHandle(string redisConfigurationKey)
        => Handle = new ConfigurationBuilderCacheHandlePart(true);

    public ConfigurationBuilderCachePart WithRedisConfiguration(string configurationKey, Action<RedisConfigurationBuilder> config)
    {
        config(new RedisConfigurationBuilder());
        return this;
    }

    public ConfigurationBuilderCachePart WithMaxRetries(int retries) => this;

    public ConfigurationBuilderCachePart WithRetryTimeout(int timeoutMillis) => this;

    public ConfigurationBuilderCachePart WithJsonSerializer() => this;

    public ConfigurationBuilderCachePart WithUpdateMode(CacheUpdateMode updateMode) => this;
}

public class ConfigurationBuilderCacheHandlePart
{
    internal ConfigurationBuilderCacheHandlePart(bool isRedis)
    {
        IsRedis = isRedis;
    }

    internal bool IsRedis { get; }

    internal ExpirationMode Mode { get; private set; } = ExpirationMode.None;

    internal TimeSpan Timeout { get; private set; }

    public ConfigurationBuilderCacheHandlePart WithExpiration(ExpirationMode expirationMode, TimeSpan timeout)
    {
        Mode = expirationMode;
        Timeout = timeout;
        return this;
    }
}

public class RedisConfigurationBuilder
{
    public RedisConfigurationBuilder WithEndpoint(string host, int port) => this;

    public RedisConfigurationBuilder WithDatabase(int databaseIndex) => this;

    public RedisConfigurationBuilder WithPassword(string password) => this;

    public RedisConfigurationBuilder WithSsl(string host = null) => this;
}

/// <summary>
/// Sliding items live for the timeout after their last read or write; Default and Absolute items
/// for the timeout after their write; None never expires.
/// </summary>
internal class MemoryCacheManager<TCacheValue> : ICacheManager<TCacheValue>
{
    private readonly ConcurrentDictionary<string, (TCacheValue Value, DateTime Expires)> items = new();
    private readonly ExpirationMode mode;
    private readonly TimeSpan timeout;

    public MemoryCacheManager(ExpirationMode mode, TimeSpan timeout)
    {
        this.mode = mode;
        this.timeout = timeout;
    }

    public TCacheValue this[string key]
    {
        get
        {
            if (!items.TryGetValue(key, out var item))
            {
                return default;
            }

            if (item.Expires <= DateTime.UtcNow)
            {
                items.TryRemove(key, out _);
                return default;
            }

            if (mode == ExpirationMode.Sliding)
            {
                items[key] = (item.Value, Expiry());
            }

            return item.Value;
        }
        set => Put(key, value);
    }

    public void Put(string key, TCacheValue value) => items[key] = (value, Expiry());

    private DateTime Expiry()
        => mode == ExpirationMode.None ? DateTime.MaxValue : DateTime.UtcNow + timeout;
}
