using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ExtendedQuery
{
    /// <summary>
    ///     Represents a ExtendedQuery settings request
    /// </summary>
    public abstract class SharedExtendedQueryRequest
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SharedExtendedQueryRequest" /> class.
        /// </summary>
        protected SharedExtendedQueryRequest()
        {
            // Starts with an empty list, so no sort order is sent unless the caller adds one.
            OrderByFields = new List<SharedOrderByField>();
        }

        /// <summary>
        ///     Gets or sets the count of process instances that should be returned.
        /// </summary>
        /// <value>
        ///     The count.
        /// </value>
        public int PageSize { get; set; }
        /// <summary>
        ///     Gets or sets the page number.
        /// </summary>
        /// <value>
        ///     The page number.
        /// </value>
        public int PageNumber { get; set; }
        /// <summary>
        ///     Gets or sets whether archive should be included.
        /// </summary>
        /// <value>
        ///     The "include archive" flag.
        /// </value>
        public bool WithArchive { get; set; }
        /// <summary>
        ///     Gets or sets whether finished should be included.
        /// </summary>
        /// <value>
        ///     The "include finished" flag.
        /// </value>
        public bool WithFinished { get; set; }
        /// <summary>
        ///     Gets or sets the string fields filter.
        /// </summary>
        /// <value>
        ///     The string fields filter.
        /// </value>
        public string StringFieldsFilter { get; set; }

        /// <summary>
        /// Fields are applied in list order; Asc set to false means descending.
        /// </summary>
        public List<SharedOrderByField> OrderByFields { get; set; }
    }
}
