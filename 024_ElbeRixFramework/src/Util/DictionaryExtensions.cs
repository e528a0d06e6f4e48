/*
 * Extension methods for dictionaries that fetch a key's value or build and store one from a
 * getter, plus helpers for optional lookup, default lookup and bulk removal. Every GetOrAdd
 * variant first tries TryGetValue and calls the getter only on a miss, so a stored value is
 * returned without running it. The IDictionary variants store through the indexer, while the
 * ConcurrentDictionary variants store with AddOrUpdate once the awaited getter finishes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Util {

    public static class DictionaryExtensions {

        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<TValue> getter) {
            if (dict.TryGetValue(key, out var item)) {
                return item;
            }

            // The indexer assignment yields the assigned value, so the freshly built value is both
            // stored and returned in one expression.
            return dict[key] = getter();
        }

        public static async Task<TValue> GetOrAddAsync<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<Task<TValue>> getter) {
            if (dict.TryGetValue(key, out var item)) {
                return item;
            }

            // The await finishes before the indexer runs, so nothing is stored if the getter's
            // task faults.
            return dict[key] = await getter();
        }

        public static async ValueTask<TValue> GetOrAddAsyncValue<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<ValueTask<TValue>> getter) {
            if (dict.TryGetValue(key, out var item)) {
                return item;
            }

            return dict[key] = await getter();
        }

        public static async ValueTask<TValue> GetOrAddAsyncValueConcurrent<
            TKey,
            TValue>(
            this ConcurrentDictionary<TKey, TValue> dict,
            TKey key,
            Func<ValueTask<TValue>> getter) {
            // A hit returns at once; on a miss the getter runs with nothing held on the
            // dictionary, so other callers can use it meanwhile.
            if (dict.TryGetValue(key, out var item)) {
                return item;
            }

            var newValue = await getter();
            // AddOrUpdate writes newValue whether or not the key was filled while the getter ran,
            // replacing any value stored in the meantime, so this call always returns its own
            // value.
            dict.AddOrUpdate(key, newValue, (dictKey, oldValue) => newValue);

            return newValue;
        }

        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<TKey, TValue> getter) {
            if (dict.TryGetValue(key, out var item)) {
                return item;
            }

            return dict[key] = getter(key);
        }

        public static async Task<TValue> GetOrAddAsync<TKey, TValue>(
            this IDictionary<TKey, TValue> dict,
            TKey key,
            Func<TKey, Task<TValue>> getter) {
            if (dict.TryGetValue(key, out var item)) {
                return item;
            }

            return dict[key] = await getter(key);
        }

        public static async Task<TValue> GetOrAddAsyncConcurrent<TKey, TValue>(
            this ConcurrentDictionary<TKey, TValue> dict,
            TKey key,
            Func<TKey, Task<TValue>> getter) {
            if (dict.TryGetValue(key, out var item)) {
                return item;
            }

            var newValue = await getter(key);
            // Same store as the ValueTask version: this call's value replaces whatever the key
            // holds, and that value is returned.
            dict.AddOrUpdate(key, newValue, (dictKey, oldValue) => newValue);

            return newValue;
        }

        public static TValue GetOrAddIfNotNull<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<TValue> getter) {
            if (dict.TryGetValue(key, out var item)) {
                return item;
            }

            // A null result is returned but not cached, so a later call for the same key runs the
            // getter again.
            item = getter();
            if (item != null) {
                dict[key] = item;
            }

            return item;
        }

        public static TValue LockedGetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<TValue> getter) {
            // The lock is taken on the dictionary object itself, so only callers that also lock
            // that instance are serialized; the getter runs while the lock is held.
            lock (dict) {
                return dict.GetOrAdd(key, getter);
            }
        }

        public static IMaybe<TValue> GetOrNone<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key) {
            // ContainsKey is checked first, and its result is passed to Actually.If together with
            // a delegate that reads the key.
            return Actually.If(dict.ContainsKey(key), () => dict[key]);
        }

        public static void RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> dict, IEnumerable<TKey> keys) {
            foreach (var key in keys) {
                // Keys that are absent are skipped, because IDictionary.Remove just returns false
                // for them.
                dict.Remove(key);
            }
        }

        public static TValue GetOrDefault<
            TKey,
            TValue>(
            this IDictionary<TKey, TValue> dict,
            TKey key) {
            if (dict.TryGetValue(key, out var item)) {
                return item;
            }

            // A missing key gives default(TValue), such as null for reference types or 0 for int,
            // which looks the same as a stored default.
            return default;
        }

    }

}
