/*
 * Equality comparer for trinket lists: two lists are equal when TrinketSequenceComparer returns 0,
 * and the hash combines each element's TrinketHasher hash.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public class TrinketListComparer : IEqualityComparer<List<Trinket>>
	{
		private readonly TrinketSequenceComparer _comparer = TrinketSequenceComparer.Default;
		public bool Equals(List<Trinket> x, List<Trinket> y)
		{
			return _comparer.Compare(x,y) == 0;
		}

		public int GetHashCode(List<Trinket> trinkets)
		{
			return HashHelper.CombineHashCodes(trinkets.Select(TrinketHasher.GetHash));
		}
	}
}
