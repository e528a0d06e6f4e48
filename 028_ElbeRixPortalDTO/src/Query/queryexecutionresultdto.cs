/*
 * Holds query output as column headers plus rows, each row being a string-keyed dictionary.
 */
namespace ElbeRix.Portal.DTO.Query
{
    using System.Collections.Generic;

    /// <summary>
    /// The query execution result dto.
    /// </summary>
    public class QueryExecutionResultDto
    {
        #region Constructors and Destructors

        public QueryExecutionResultDto()
        {
            // Both lists start empty, so a result with no data still has non-null collections.
            Headers = new List<HeaderDto>();
            Rows = new List<RowDto>();
        }

        #endregion

        #region Public Properties

        public List<HeaderDto> Headers { get; set; }

        public List<RowDto> Rows { get; set; }

        #endregion
    }
}
