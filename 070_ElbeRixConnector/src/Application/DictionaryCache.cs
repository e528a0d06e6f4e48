/*
 * Keeps cached objects in a plain in-memory dictionary for the lifetime of the instance.
 */
namespace ElbeRix.Connector.Application
{
    using System.Collections.Generic;

    public class DictionaryCache : IApplicationCache
    {
        private Dictionary<string, object> dictionary = new Dictionary<string, object>();

        public T Get<T>(string key) where T : class
        {
            // A missing key throws KeyNotFoundException, so callers check Contains first; a stored
            // value of another type returns null.
            return this.dictionary[key] as T;
        }

        public void Set<T>(string key, T value)
            where T : class
        {
            // The indexer overwrites an existing entry instead of throwing.
            this.dictionary[key] = value;
        }

        public bool Contains(string key)
        {
            return this.dictionary.ContainsKey(key);
        }
    }
}
