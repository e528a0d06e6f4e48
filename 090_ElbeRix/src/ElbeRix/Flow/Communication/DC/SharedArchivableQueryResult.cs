/*
 * Query result with a total count; a List converts to it implicitly, setting TotalCount to the
 * list's Count and QueryResult to that same list.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
	public class SharedArchivableQueryResult<T>
	{
		public static implicit operator SharedArchivableQueryResult<T>(List<T> list)
		{
			return new SharedArchivableQueryResult<T>
			{
				TotalCount = list.Count,
				QueryResult = list
			};
		}

		public int TotalCount { get; set; }
		public IEnumerable<T> QueryResult { get; set; }
	}

}
