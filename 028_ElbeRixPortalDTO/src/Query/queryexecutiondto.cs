/*
 * Describes one query run request: the query and connector to use, the query text, optional
 * grouping, search and sort predicates, a row filter, global variables and the caller's session.
 */
#region

using System;
using System.Collections.Generic;

using ElbeRix.Portal.DTO.Session;

#endregion

namespace ElbeRix.Portal.DTO.Query
{
    /// <summary>
    /// The query execution dto.
    /// </summary>
    public class QueryExecutionDto
    {
        #region Constructors and Destructors

        public QueryExecutionDto()
        {
            // Only Search is preset to an empty list; Group, Sort, RowFilter, GlobalVariables and
            // Session stay null unless assigned.
            Search = new List<SearchPredicateDto>();
        }

        #endregion

        #region Public Properties

        public Guid QueryId { get; set; }

        public int ConnectorId { get; set; }

        public string Query { get; set; }

        public bool IgnoreExecutionCheck { get; set; }

        public GroupPredicateDto Group { get; set; }

        public List<SearchPredicateDto> Search { get; set; }

        public SortPredicateDto Sort { get; set; }

        public Dictionary<string, string> RowFilter { get; set; }

        public Dictionary<string, string> GlobalVariables { get; set; }

        public SessionDto Session { get; set; }

        #endregion
    }
}
