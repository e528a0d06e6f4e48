namespace ElbeRix.Connector.Application
{
    /// <summary>
    /// Represents the cache used by ApplicationExecutor. Loading connectors from their assemblies
    /// takes time, thereby a cache is of great value. The cache instance may be kept across multiple requests
    /// if the key structure provided by the cache provider is robust.
    /// </summary>
    public interface IApplicationCache
    {
        /// <summary>
        /// Should return a connector from the cache - typically based on the path of the configuration file
        /// </summary>
        /// <returns>Returns the object with the specified key</returns>
        T Get<T>(string key)
            where T : class;

        /// <summary>
        /// Should store the connector in the cache
        /// </summary>
        void Set<T>(string key, T value)
            where T : class;

        /// <summary>
        /// Should return true if an object with a given key exists in the cache
        /// </summary>
        bool Contains(string key);
    }
}
