/*
 * One search condition on a key, with its value, operator, editor, logic and native type. The
 * nested Predicates list starts empty and lets conditions form a tree.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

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
