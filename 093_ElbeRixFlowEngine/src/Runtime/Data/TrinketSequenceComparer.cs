/*
 * Compares two trinket sequences element by element with TrinketComparer and returns the first
 * non-zero result. Only positions up to the shorter length are compared, so (1) and (1, 2) compare
 * as 0.
 */
using System.Collections;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class TrinketSequenceComparer : IComparer<IEnumerable<Trinket>>
    {
		private readonly TrinketComparer _comparer = new TrinketComparer();

		public int Compare(IEnumerable<Trinket> x, IEnumerable<Trinket> y)
		{
			using(var xEnumerator = x.GetEnumerator())
			using(var yEnumerator = y.GetEnumerator())
			{
				while(xEnumerator.MoveNext() && yEnumerator.MoveNext())
				{
					var compareCurrent = _comparer.Compare(xEnumerator.Current, yEnumerator.Current);
					if(0 != compareCurrent) 
						return compareCurrent;
				}

				return 0;
			}
		}

		public static TrinketSequenceComparer Default { get; } = new TrinketSequenceComparer();
		private TrinketSequenceComparer() { }
    }
}
