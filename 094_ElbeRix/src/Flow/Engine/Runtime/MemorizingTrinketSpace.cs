/*
 * Wraps another trinket space and caches reads. Names and membership pass straight through to the
 * outer space. On the first read of a name, the value is memorized if TrinketMemorizer decides it
 * should be, and later reads of that name return the same memorized object.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime
{
	/// <summary>
	/// Liest die Trinkets aus einem ITrinketSpace ausgelagerten ITrinketSpace aus, und speichert deren Wert.
	/// </summary>
	internal class MemorizingTrinketSpace : ITrinketSpace
	{
		private readonly ITrinketSpace _outer;
		private readonly Dictionary<string, Trinket> _memorized = new Dictionary<string, Trinket>();

		public MemorizingTrinketSpace(ITrinketSpace outer)
		{
			this._outer = outer;
		}

		public IEnumerable<string> Names
		{
			get { return _outer.Names; }
		}

		public bool Contains(string name)
		{
			return _outer.Contains(name);
		}

		public Trinket Read(string name)
		{
			// A value that was not memorized is read from the outer space again on every call.
			if (_memorized.ContainsKey(name)) return _memorized[name];

			var cached = _outer.Read(name);

			if (TrinketMemorizer.ShouldMemorize(cached))
			{
				var memo = TrinketMemorizer.Memorize(cached);
				_memorized.Add(name, memo);
				return memo;
			}
			else return cached;
		}
	}
}
