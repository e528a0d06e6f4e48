/*
 * Extension helpers that render a dictionary as one log line, look up a value with a default
 * fallback, and build dictionaries from sequences whose values, and in one case keys, come from
 * asynchronous selectors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Extensions
{
    public static class DictionaryExtensions
    {
        public static string ToLogString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
        {
            // Null and empty both give an empty string; otherwise two entries give "(key: 'a',
            // value: '1'), (key: 'b', value: '2')", in the dictionary's enumeration order.
            if (dictionary == null || dictionary.Count == 0)
                return string.Empty;

            return string.Join(", ", dictionary.Select(pair => $"(key: '{pair.Key}', value: '{pair.Value}')").ToList());
        }

        public static TValue GetOrNull<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            TValue value;
            // A missing key returns default(TValue), which is null only for reference and nullable
            // types; an int value gives 0.
            return dict.TryGetValue(key, out value)
                ? value
                : default(TValue);
        }

        /// <summary>
        /// Task.WhenAll enumerates the Select, so every value selector is started before any is
        /// awaited; a duplicate key makes ToDictionary throw once every value is done.
        /// </summary>
        public static async Task<Dictionary<TKey, TValue>> ToDictionaryAsync<TInput, TKey, TValue>(this IEnumerable<TInput> enumerable, System.Func<TInput, TKey> syncKeySelector, System.Func<TInput, Task<TValue>> asyncValueSelector)
            => (await Task.WhenAll(enumerable.Select(async input => new KeyValuePair<TKey, TValue>(syncKeySelector(input), await asyncValueSelector(input)))))
                    .ToDictionary(
                        pair => pair.Key,
                        pair => pair.Value
                    );

        /// <summary>
        /// Unlike ToDictionaryAsync, SelectAwait awaits each input's value before the next selector
        /// starts, so the selectors run one at a time.
        /// </summary>
        public static async ValueTask<Dictionary<TKey, TValue>> ToDictionaryAsyncValue<TInput, TKey, TValue>(this IEnumerable<TInput> enumerable, System.Func<TInput, TKey> syncKeySelector, System.Func<TInput, ValueTask<TValue>> asyncValueSelector)
            => await enumerable
                .ToAsyncEnumerable()
                .SelectAwait(
                    async input => new KeyValuePair<TKey, TValue>(syncKeySelector(input),
                    await asyncValueSelector(input))
                 )
                .ToDictionaryAsync(
                    pair => pair.Key,
                    pair => pair.Value
                );

        /// <summary>
        /// Each input awaits its key before starting its value, but all inputs run concurrently.
        /// </summary>
        public static async Task<Dictionary<TKey, TValue>> ToDictionaryPairAsync<TInput, TKey, TValue>(this IEnumerable<TInput> enumerable, System.Func<TInput, Task<TKey>> syncKeySelector, System.Func<TInput, Task<TValue>> asyncValueSelector)
            => (await Task.WhenAll(enumerable.Select(async input =>
                new KeyValuePair<TKey, TValue>(
                    await syncKeySelector(input),
                    await asyncValueSelector(input)))))
                    .ToDictionary(
                        pair => pair.Key,
                        pair => pair.Value
                    );
    }
}
