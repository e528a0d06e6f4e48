/*
 * Request for a table query, with identifiers, query text, paging, grouping, sorting, search,
 * global variables and a row filter. It is mapped by name onto both query execution DTOs, and only
 * Search is set by the constructor.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Table.Models
{
    public class TableModel
    {
        public TableModel()
        {
            Search = new List<SearchPredicateModel>();
        }

        public Guid QueryId { get; set; }

        public int PortletId { get; set; }

        public string Query { get; set; }

        public string CurrentUICulture { get; set; }

        public int ConnectorId { get; set; }

        public int StartIndex { get; set; }

        public int PageSize { get; set; }

        /// <summary>
        /// Once mapped, true makes TableExportQueryExecutor skip its placeholder check and run the
        /// query.
        /// </summary>
        public bool IgnoreExecutionCheck { get; set; }

        public GroupPredicateModel Group { get; set; }

        public List<SearchPredicateModel> Search { get; set; }

        public SortPredicateModel Sort { get; set; }

        public Dictionary<string, string> GlobalVariables { get; set; }

        /// <summary>
        /// Once mapped, a row filter with at least one entry lets a query that still contains a
        /// brace pair run.
        /// </summary>
        public Dictionary<string, string> RowFilter { get; set; }
    }
}
