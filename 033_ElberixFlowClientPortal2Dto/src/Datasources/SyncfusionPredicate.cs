/*
 * Recursive filter condition: field, operator, value, and flags for ignoring case and accents.
 * IsComplex and Condition go with the nested Predicates list, which starts empty.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

public class SyncfusionPredicate
{
    public string Field { get; set; }

    public bool IgnoreCase { get; set; }
    public bool IgnoreAccent { get; set; }

    public bool IsComplex { get; set; }

    public string Operator { get; set; }
    public string Value { get; set; }

    public List<SyncfusionPredicate> Predicates { get; set; }

    public string Condition { get; set; }

    public SyncfusionPredicate()
    {
        Predicates = new List<SyncfusionPredicate>();
    }
}
