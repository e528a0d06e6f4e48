/*
 * One search condition on a column key, with operator, editor and logic and a native type name;
 * Predicates nests child conditions and starts empty, and unset enums read as contains, Text and
 * AND.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.DataSource
{
    public class SearchPredicateDto
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public SearchOperator Operator { get; set; }
        public EditorType Editor { get; set; }
        public SearchLogic Logic { get; set; }
        public string NativeType { get; set; }
        public List<SearchPredicateDto> Predicates { get; set; }

        public SearchPredicateDto()
        {
            Predicates = new List<SearchPredicateDto>();
        }
    }
}
