/*
 * Returns the cached value for the key; on a miss it computes func(key), stores it with Put and
 * returns Put's result.
 */
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public static class InMemoryCacheExtensions
    {
        public static T GetOrAdd<T>(this IInMemoryCache<T> cache, string key, Func<string,T> func)
        {
            return cache.Get(key).Otherwise(() => cache.Put(key, func(key)));
        }
    }
}
