/*
 * Carries a query's text and its named parameter values to a data provider.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DAL.DataProviders
{
    public class QueryExecutionDto
    {
        public string Query { get; }
        public Dictionary<string, object> Parameters { get; }

        /// <summary>
        /// Starts with an empty, non-null dictionary, so callers can add parameters straight away.
        /// </summary>
        public QueryExecutionDto(string query)
        {
            Query = query;
            Parameters = new Dictionary<string, object>();
        }

        /// <summary>
        /// Keeps a reference to the caller's dictionary, so later changes the caller makes are seen
        /// here; a null dictionary is stored as null.
        /// </summary>
        public QueryExecutionDto(string query, Dictionary<string, object> parameters)
        {
            Query = query;
            Parameters = parameters;
        }
    }
}
