/*
 * Trinket space with no entries, shared through one static instance. It lists no names, contains
 * nothing, and every read throws KeyNotFoundException.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime
{
	public class EmptyTrinketSpace : ITrinketSpace
	{
        private static readonly EmptyTrinketSpace _instance = new EmptyTrinketSpace();

        public static EmptyTrinketSpace Instance
        {
            get { return _instance; }
        }

		public IEnumerable<string> Names
		{
			get { return Enumerable.Empty<string>(); }
		}

		public bool Contains(string name)
		{
			return false;
		}

		public Trinket Read(string name)
		{
			// Callers must check Contains first, because this throws for every name.
			throw new KeyNotFoundException();
		}
	}
}
