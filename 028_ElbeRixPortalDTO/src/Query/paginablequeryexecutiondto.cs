namespace ElbeRix.Portal.DTO.Query
{
    /// <summary>
    /// The paginable query execution dto.
    /// </summary>
    public class PaginableQueryExecutionDto : QueryExecutionDto
    {
        #region Public Properties

        /// <summary>
        /// The start index.
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// The page size.
        /// </summary>
        public int PageSize { get; set; }

        #endregion
    }
}
