using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// List of values kept in the order they were added, each also found by its key.
    /// </summary>
    public class OrderedKeyValueCollection<TKey, TValue> : IReadOnlyList<TValue>
    {
        private readonly List<KeyValuePair<TKey, TValue>> items = new List<KeyValuePair<TKey, TValue>>();

        public TValue this[TKey key] => items.First(i => EqualityComparer<TKey>.Default.Equals(i.Key, key)).Value;

        TValue IReadOnlyList<TValue>.this[int index] => items[index].Value;

        public int Count => items.Count;

        public void Add(TKey key, TValue value)
        {
            items.Add(new KeyValuePair<TKey, TValue>(key, value));
        }

        /// <summary>
        /// Adds the keys and values pairwise, in order.
        /// </summary>
        public void AddRange(IEnumerable<TKey> keys, IEnumerable<TValue> values)
        {
            items.AddRange(keys.Zip(values, (k, v) => new KeyValuePair<TKey, TValue>(k, v)));
        }

        public void RemoveAll(Predicate<TValue> match)
        {
            items.RemoveAll(i => match(i.Value));
        }

        public void Clear()
        {
            items.Clear();
        }

        public IEnumerator<TValue> GetEnumerator() => items.Select(i => i.Value).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
