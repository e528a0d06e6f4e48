/*
 * Extends a query result with a total count and grouped rows for paged output.
 */
namespace ElbeRix.Portal.DTO.Query
{
    using System.Collections.Generic;

    /// <summary>
    /// The paginable query execution result dto.
    /// </summary>
    public class PaginableQueryExecutionResultDto : QueryExecutionResultDto
    {
        #region Constructors and Destructors

        public PaginableQueryExecutionResultDto()
        {
            // Groups starts empty here; Headers and Rows are set up by the base constructor.
            Groups = new List<GroupDto>();
        }

        #endregion

        #region Public Properties

        public int Total { get; set; }

        public List<GroupDto> Groups { get; set; }

        #endregion
    }
}
