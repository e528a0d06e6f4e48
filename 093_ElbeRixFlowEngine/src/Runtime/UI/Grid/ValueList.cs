/*
 * Immutable ordered list of selectable entries, each pairing a value with display text and a key,
 * plus the empty record used when no entry is selected. FromEnumerable builds it from an
 * asynchronous sequence; lookups go by key, by position or by value comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class ValueList : IEnumerable<ValueListEntry>
    {
        /// <summary>
        /// Fixed after construction; no member adds or removes entries.
        /// </summary>
        private readonly IList<ValueListEntry> entries;

        /// <summary>
        /// Elements are processed in sequence order: the value is computed first, then the display
        /// name and then the key are awaited, with the element's zero-based index passed to
        /// keyFunc. The whole sequence is consumed before the list is created.
        /// </summary>
        public static async Task<ValueList> FromEnumerable<T>(
            IAsyncEnumerable<T> seq, 
            Func<T, Trinket> valueFunc, 
            Func<T, ValueTask<String>> displayNameFunc,
            Func<T, int, ValueTask<String>> keyFunc,
            RecordTrinket empty)
        {
            var entries = await seq
                .SelectAwait(async (s, i) =>
                {
                    var value = valueFunc(s);
                    var displayName = await displayNameFunc(s);
                    var key = await keyFunc(s, i);
                    return new ValueListEntry(value, displayName, key);
                })
                .ToListAsync();
            return new ValueList(entries, empty);
        }

        private ValueList(IList<ValueListEntry> entries, RecordTrinket emptyRecord)
        {
            this.entries = entries;
            EmptyRecord = emptyRecord;
        }

        public RecordTrinket EmptyRecord { get; }

        /// <summary>
        /// A null key returns null. Otherwise the first entry with an exactly matching key is
        /// returned, so with duplicate keys the earliest wins, and null is returned when none
        /// matches.
        /// </summary>
        public ValueListEntry EntryForKeyOrNull(string key)
        {
            if (key == null)
                return null;

            return entries.FirstOrDefault(p => p.Key == key);
        }

        public int Count => entries.Count;

        public bool ContainsValue(Trinket value)
        {
            // Equality is decided by Trinket.CompareTo returning zero, not by reference.
            return entries.Any(e => e.Value.CompareTo(value) == 0);
        }

        public ValueListEntry this[int index] => entries[index];

        public IEnumerator<ValueListEntry> GetEnumerator() => entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => entries.GetEnumerator();
    }
}
