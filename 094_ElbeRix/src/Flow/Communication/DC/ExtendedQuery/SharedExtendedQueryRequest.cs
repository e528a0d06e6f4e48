/*
 * Abstract base for query requests that carry paging (PageSize, PageNumber), two inclusion flags,
 * a string filter and an ordered list of SharedOrderByField. Derived classes share these settings,
 * and the protected constructor runs for each one.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ExtendedQuery{

    public abstract class SharedExtendedQueryRequest {
        /// <summary>
        /// Defaults to zero, like PageNumber, and nothing here rejects zero or negative values.
        /// </summary>
        private int pageSize;

        private int pageNumber;

        private bool withArchive;

        private bool withFinished;

        private string stringFieldsFilter;

        private List<SharedOrderByField> orderByFields;

        /// <summary>
        /// Creates an empty OrderByFields list so derived requests start with no ordering yet can
        /// append without a null check.
        /// </summary>
        protected SharedExtendedQueryRequest()
        {
            OrderByFields = new List<SharedOrderByField>();
        }

        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        public int PageNumber
        {
            get { return pageNumber; }
            set { pageNumber = value; }
        }

        public bool WithArchive
        {
            get { return withArchive; }
            set { withArchive = value; }
        }

        public bool WithFinished
        {
            get { return withFinished; }
            set { withFinished = value; }
        }

        public string StringFieldsFilter
        {
            get { return stringFieldsFilter; }
            set { stringFieldsFilter = value; }
        }

        public List<SharedOrderByField> OrderByFields
        {
            get { return orderByFields; }
            set { orderByFields = value; }
        }
    }
}
