using System.Collections.Generic;
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Paging, search and sort parameters
    /// </summary>
    public class PaginationDto
    {
        /// <summary>
        /// Number of rows to skip
        /// </summary>
        public int Skip { get; set; }

        /// <summary>
        /// Number of rows to take
        /// </summary>
        public int Take { get; set; }

        /// <summary>
        /// Search predicates
        /// </summary>
        public List<SearchPredicateDto> Search { get; set; }

        /// <summary>
        /// Sort predicates
        /// </summary>
        public List<SortPredicateDto> Sort { get; set; }
    }
}
