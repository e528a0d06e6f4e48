/*
 * Holds one page of typed query results with its count and paging figures; the result list starts
 * empty rather than null.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ExtendedQuery
{
	public class SharedExtendedQueryResponse<T>
	{
		public SharedExtendedQueryResponse()
		{
			QueryResult = new List<T>();
		}

		public int MainCount { get; set; }
		public int TotalCount { get; set; }
		public int PageCount { get; set; }
		public int PageNumber { get; set; }

		public List<T> QueryResult { get; set; }
	}
}
