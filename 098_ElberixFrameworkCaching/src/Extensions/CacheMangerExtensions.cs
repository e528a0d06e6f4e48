/*
 * Read-through helpers over a CacheManager cache: look up the key, and on a miss build the value
 * with the caller's factory and store it only when it is non-null. Null results are therefore
 * never cached and are rebuilt on every call.
 */
using CacheManager.Core;
using System;

namespace Elberix.Framework.Caching.Extensions
{
    public static class CacheMangerExtensions
    {
        public static T GetOrAddOrNull<T>(this ICacheManager<T> manager, Guid key, Func<Guid, T> valueFactory)
        {
            // The Guid is turned into text with ToString for both the read and the Put, so both
            // use the same key, while the factory still receives the Guid.
            T result = manager[key.ToString()];
            if (result == null)
            {
                result = valueFactory(key);
                if (result != null)
                {
                    manager.Put(key.ToString(), result);
                }
            }

            return result;
        }

        public static T GetOrAddOrNull<T>(this ICacheManager<T> manager, string key, Func<string, T> valueFactory)
        {
            T result = manager[key];
            if (result == null)
            {
                result = valueFactory(key);
                if (result != null)
                {
                    manager.Put(key, result);
                }
            }

            return result;
        }
    }
}
