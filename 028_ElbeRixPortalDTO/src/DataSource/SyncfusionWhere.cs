/*
 * The top of a filter tree: a condition string, complexity and accent flags and the predicate
 * list, which is non-null after construction.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.DataSource
{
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
}
