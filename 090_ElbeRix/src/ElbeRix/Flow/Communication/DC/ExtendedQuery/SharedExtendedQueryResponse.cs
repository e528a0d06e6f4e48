using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ExtendedQuery
{
    /// <summary>
    ///     Represents a ExtendedQuery response
    /// </summary>
    public class SharedExtendedQueryResponse<T>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SharedExtendedQueryResponse{T}" /> class.
        /// </summary>
        public SharedExtendedQueryResponse()
        {
            // Starts with an empty list, so an empty page never carries a null result.
            QueryResult = new List<T>();
        }

        /// <summary>
        ///     Gets or sets the completeQueryResultCount.
        /// </summary>
        /// <value>
        ///     The completeQueryResultCount.
        /// </value>
        public int MainCount { get; set; }
        /// <summary>
        ///     Gets or sets the totalCount.
        /// </summary>
        /// <value>
        ///     The totalCount.
        /// </value>
        public int TotalCount { get; set; }
        /// <summary>
        ///     Gets or sets the page count.
        /// </summary>
        /// <value>
        ///     The page count.
        /// </value>
        public int PageCount { get; set; }
        /// <summary>
        ///     Gets or sets the page number.
        /// </summary>
        /// <value>
        ///     The page number.
        /// </value>
        public int PageNumber { get; set; }
        /// <summary>
        ///     Gets or sets the result.
        /// </summary>
        /// <value>
        ///     The result.
        /// </value>
        public List<T> QueryResult { get; set; }
    }
}
