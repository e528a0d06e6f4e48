using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Common
{
	public static class DictionaryEx
	{
		/// <summary>
		/// Returns defaultValue only when the key is absent. A stored null is returned as is.
		/// </summary>
		public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> items, TKey key, TValue defaultValue)
		{
			if (items.ContainsKey(key))
				return items[key];
			return defaultValue;
		}

		/// <summary>
		/// Merges the specified items with ours (nondestructively)
		/// </summary>
		/// <param name="target">Items to extend</param>
		/// <param name="toMerge">Items to merge in</param>
		public static void MergeUnique<TKey, TValue>(this IDictionary<TKey, TValue> target, IDictionary<TKey, TValue> toMerge)
		{
			// Keys already in target keep their values. Target is changed in place, and toMerge is
			// left untouched.
			foreach (var kvp in toMerge.Where(kvp => !target.ContainsKey(kvp.Key)))
				target.Add(kvp.Key, kvp.Value);
		}
	}
}
