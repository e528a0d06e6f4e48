using System;
using System.Collections.Generic;

namespace ElbeRix.Framework.Util
{
	public static class DictionaryExtensions
	{
        /// <summary>
        /// Gets a value or adds it, if it does not exist.
        /// </summary>
        /// <param name="dict">Dict.</param>
        /// <param name="key">Key.</param>
        /// <param name="getter">Default value get callback.</param>
		public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<TValue> getter)
		{
			TValue getted;
			// A stored value is returned even when it is null or default; getter runs only for a
			// missing key.
			if (dict.TryGetValue(key, out getted))
				return getted;

			TValue val;
			// If getter throws, nothing is added.
			dict[key] = val = getter();
			return val;
		}

        /// <summary>
        /// Gets a locked value or adds it, if it does not exist. 
        /// </summary>
        /// <param name="dict">Dictionary.</param>
        /// <param name="key">Key.</param>
        /// <param name="getter">Default value get callback.</param>
		public static TValue LockedGetOrAdd<TKey, TValue>(
            this IDictionary<TKey, TValue> dict,
            TKey key, 
            Func<TValue> getter)
		{
			// Locks on the dictionary object itself; only callers that also use this lock are
			// serialised, and getter runs while it is held.
			lock (dict)
			{
				return GetOrAdd(dict, key, getter);
			}
		}

        /// <summary>
        /// Gets a value or the type's default value (0, null, default(...)), if it does not exist
        /// </summary>
        /// <param name="dict">Dict.</param>
        /// <param name="key">Key.</param>
		public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
		{
			TValue getted;
			if (dict.TryGetValue(key, out getted))
				return getted;

			// A missing key and a stored default value give the same result.
			return default(TValue);
		}
	}
}
