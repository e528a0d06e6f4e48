/*
 * Defines the database and cache engine choices and a helper that turns a configuration string
 * into an enum value, with a fallback when the string is unusable.
 */
using ElbeRix.Framework.Configuration;
using Elberix.Framework.Caching.Providers;
using System;

namespace ElbeRix.Framework.DotNet.Storage
{
    public static class FactoryEnums
    {
        public enum DataBaseEngine
        {
            SQLite,
            SQLServer
        }

        public enum CacheEngine
        {
            Redis,
            InMemory
        }

        

        /// <summary>
        /// Parsing ignores case, so "redis" gives CacheEngine.Redis; null, empty or unrecognised
        /// text such as "Memcache" returns fallbackValue.
        /// </summary>
        public static T EnumDataSource<T>(string enumParameter, T fallbackValue) where T : struct, IConvertible
        {
            T result = fallbackValue;
            if (string.IsNullOrEmpty(enumParameter))
            {
                return result;
            }
            else if (Enum.TryParse(enumParameter, true, out result))
            {
                return result;
            }
            else
            {
                // TryParse overwrites result with the enum's default value when it fails, so the
                // fallback must be returned explicitly here.
                return fallbackValue;
            }
        }
    }
    
}
