/*
 * Top level of a filter: a condition string, complex and accent flags, and a predicate list
 * created empty.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

public class SyncfusionWhere
{
    public bool IsComplex { get; set; }
    public bool IgnoreAccent { get; set; }
    public string Condition { get; set; }

    public List<SyncfusionPredicate> Predicates { get; set; }
    public SyncfusionWhere()
    {
        Predicates = new List<SyncfusionPredicate>();
    }
}
