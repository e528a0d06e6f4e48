/*
 * Search condition for a query: a key compared with a value through an operator and an editor
 * type, plus a logic value and a list of inner predicates. The inner type has the same fields
 * without Logic and Predicates, so nesting stops at one level. Predicates starts empty.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    public class SharedQuerySearchPredicate
    {
        public string Key { get; set; }
        public SharedQuerySearchOperator Operator { get; set; }
        public string Value { get; set; }
        public SharedQuerySearchEditorType Editor { get; set; }
        public SharedQuerySearchLogic Logic { get; set; }
        public List<SharedQuerySearchPredicateInner> Predicates { get; set; }

        public SharedQuerySearchPredicate()
        {
            Predicates = new List<SharedQuerySearchPredicateInner>();
        }
    }

    public class SharedQuerySearchPredicateInner
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public SharedQuerySearchOperator Operator { get; set; }
        public SharedQuerySearchEditorType Editor { get; set; }
    }
}
