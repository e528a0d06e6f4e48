/*
 * Holds an ordered, read-only set of choices for a grid cell, each pairing a stored Trinket value
 * with display text and a string key. The factory builds the entries from any sequence, and
 * callers then look entries up by key or by value, or walk them by index or enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
	public class ValueList : IEnumerable<ValueListEntry>
	{
		private readonly List<ValueListEntry> entries;
		private bool _isGlobal;

		/// <summary>
		/// The key function also gets each item's zero-based position, so a caller can fall back to
		/// positions such as "0", "1", "2" as keys; the new list is passed to Do with an action
		/// that sets IsGlobal.
		/// </summary>
		public static ValueList FromEnumerable<T>(IEnumerable<T> seq, Func<T, Trinket> valueFunc, Func<T, string> displayNameFunc, Func<T, int, string> keyFunc, bool isGlobal)
		{
			return new ValueList(seq.Select((s, i) => new ValueListEntry(valueFunc(s), displayNameFunc(s), keyFunc(s, i)))).Do(v => v.IsGlobal = isGlobal);
		}

		private ValueList(IEnumerable<ValueListEntry> entries)
		{
			// ToList enumerates the source once here, so a lazily built sequence is fully read
			// while its source is still open.
			this.entries = entries.ToList();
		}

		public bool ContainsValue(Trinket value)
		{
			// An entry matches when its Value's CompareTo returns zero against the given value; an
			// empty list gives false.
			return entries.Any(e => e.Value.CompareTo(value) == 0);
		}

		public bool IsGlobal { get => _isGlobal; private set => _isGlobal = value; }

		public ValueListEntry EntryForKeyOrNull(string key)
		{
			// A null key yields null without scanning; otherwise the first entry with an equal key
			// wins, so later duplicates are never returned.
			if (key == null) return null;
			return entries.FirstOrDefault(p => p.Key == key);
		}

		public int Count { get { return entries.Count; } }
		public ValueListEntry this[int index] { get { return this.entries[index]; } }

		public IEnumerator<ValueListEntry> GetEnumerator()
		{
			return entries.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return entries.GetEnumerator();
		}
	}
}
