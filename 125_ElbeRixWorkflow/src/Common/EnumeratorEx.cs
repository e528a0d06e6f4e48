/*
 * Exposes an enumerator as a lazy sequence that advances it, so it reads once.
 */
using System.Collections.Generic;

namespace ElbeRix.Common
{
	public static class EnumeratorEx
	{
		public static IEnumerable<T> AsEnumerable<T>(this IEnumerator<T> enumerator)
		{
			while (enumerator.MoveNext())
				yield return enumerator.Current;
		}
	}
}
