/*
 * Contract for a keyed cache split into named sections, with get, set, delete and clear
 * operations. Overloads add an optional section, an explicit expiration, or a delegate named
 * sourceOperation that is passed along with the cache call.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Framework.Caching.Interfaces
{
    public interface ICacheProvider<T> where T : class
    {
        T Get(string key);

        T Get(string key, string section);

        T Get(string key, Func<T> sourceOperation);

        T Get(string key, Func<T> sourceOperation, string section);

        /// <summary>
        /// The default section name "default" is the same as the DefaultCacheRegion default in
        /// CacheSettings.
        /// </summary>
        IEnumerable<T> GetAllCached(string section = "default");

        void Set(string key, T value);

        void Set(string key, T value, string section);

        void Set(string key, T value, TimeSpan expiration);

        void Set(string key, T value, TimeSpan expiration, string section);

        void Set(Dictionary<string, T> collection, Action sourceOperation);

        void Set(Dictionary<string, T> collection, Action sourceOperation, string section);

        void Set(string key, T value, Action sourceOperation);

        void Set(string key, T value, Action sourceOperation, string section);

        void Delete(string key);

        void Delete(string key, string section);

        void Delete(string key, Action sourceOperation);

        void Delete(string key, Action sourceOperation, string section);

        /// <summary>
        /// ClearSection targets one named section, while Clear takes no section argument.
        /// </summary>
        void ClearSection(string section = "default");

        void Clear();
    }
}
