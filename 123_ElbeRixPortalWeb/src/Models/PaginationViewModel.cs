/*
 * Describes one page of results: Skip and Take counts plus lists of search and sort predicates.
 */
using ElbeRix.Portal.DTO.DataSource;
using System.Collections.Generic;

namespace ElbeRix.Portal.Web.Models
{
    public class PaginationViewModel
    {
        public int Skip { get; set; }

        public int Take { get; set; }

        public List<SearchPredicateDto> Search { get; set; }

        public List<SortPredicateDto> Sort { get; set; }
    }
}
