/*
 * Holds paging, grouping, a list of search predicates and sorting for a query as settable
 * properties.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    public class SharedQuerySettings
    {
        public const string QUERY_SETTINGS_NAME = "QuerySettings";

        public int PageSize { get; set; }

        public int PageNumber { get; set; }

        /// <summary>
        /// Grouping reuses the sort predicate type, so it is a code plus an order.
        /// </summary>
        public SharedQuerySortPredicate Group { get; set; }

        public List<SharedQuerySearchPredicate> Search { get; set; }

        public SharedQuerySortPredicate Sort { get; set; }
    }
}
