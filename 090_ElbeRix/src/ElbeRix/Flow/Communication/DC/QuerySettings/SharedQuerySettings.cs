/*
 * Paging, grouping, search and sort settings for a query; QUERY_SETTINGS_NAME holds the fixed name
 * "QuerySettings". Search and Sort start null.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    public class SharedQuerySettings
    {
        public const string QUERY_SETTINGS_NAME = "QuerySettings";
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
        public SharedQuerySortPredicate Group { get; set; }
        public List<SharedQuerySearchPredicate> Search { get; set; }
        public List<SharedQuerySortPredicate> Sort { get; set; }
    }
}
