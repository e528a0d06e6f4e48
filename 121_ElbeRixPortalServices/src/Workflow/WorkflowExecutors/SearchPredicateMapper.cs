/*
 * Translates the portal's search operator, editor, sort and logic enums into the workflow engine's
 * shared query enums. Each method is a stateless switch, and each falls back to a default instead
 * of throwing, so any input value reaches the engine as something: Equals, String, None or
 * LogicAnd.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Flow.Communication.DC.QuerySettings;

namespace ElbeRix.Portal.Services.Workflow.WorkflowExecutors
{
    public class SearchPredicateMapper : ISearchPredicateMapper
    {
        /// <summary>
        /// Operators map one to one by name, except that two portal pairs each collapse onto a
        /// single engine substring test.
        /// </summary>
        public SharedQuerySearchOperator MapOperator(SearchOperator op)
        {
            switch (op)
            {
                // The comparison operators eq, neq, gt, gte, lt and lte keep their meaning as the
                // engine's equality, inequality and ordering tests.
                case SearchOperator.eq:
                    return SharedQuerySearchOperator.Equals;
                case SearchOperator.neq:
                    return SharedQuerySearchOperator.NotEqual;
                case SearchOperator.gt:
                    return SharedQuerySearchOperator.GreaterThan;
                case SearchOperator.gte:
                    return SharedQuerySearchOperator.GreaterThanOrEquals;
                case SearchOperator.lt:
                    return SharedQuerySearchOperator.LessThan;
                case SearchOperator.lte:
                    return SharedQuerySearchOperator.LessThanOrEquals;
                // The text editors' contains and not-contains are the engine's substring tests.
                case SearchOperator.contains:
                case SearchOperator.eq_contains:
                    return SharedQuerySearchOperator.Contains;
                case SearchOperator.doesnotcontain:
                case SearchOperator.neq_not_contains:
                    return SharedQuerySearchOperator.DoesNotContain;
                // Prefix and suffix tests map straight across.
                case SearchOperator.startswith:
                    return SharedQuerySearchOperator.StartsWith;
                case SearchOperator.endswith:
                    return SharedQuerySearchOperator.EndsWith;
                // Null and empty stay separate tests, for both the positive and the negative form.
                case SearchOperator.isnull:
                    return SharedQuerySearchOperator.IsNull;
                case SearchOperator.isnotnull:
                    return SharedQuerySearchOperator.IsNotNull;
                case SearchOperator.isempty:
                    return SharedQuerySearchOperator.IsEmpty;
                case SearchOperator.isnotempty:
                    return SharedQuerySearchOperator.IsNotEmpty;
                // Any operator not listed here is searched as Equals, so a newly added portal
                // operator silently behaves as equality until it gets its own case.
                default:
                    return SharedQuerySearchOperator.Equals;
            }
        }

        /// <summary>
        /// Several portal editor kinds collapse onto one engine editor by the kind of value they hold.
        /// </summary>
        public SharedQuerySearchEditorType MapEditor(EditorType type)
        {
            // For example, Decimal searches as a Number, and both Time and datetimestampeditor
            // search as a DateTime.
            switch (type)
            {
                case EditorType.Checkbox:
                    return SharedQuerySearchEditorType.Boolean;
                case EditorType.Numeric:
                case EditorType.Decimal:
                    return SharedQuerySearchEditorType.Number;
                case EditorType.Date:
                case EditorType.Time:
                case EditorType.DateTime:
                case EditorType.datetimestampeditor:
                    return SharedQuerySearchEditorType.DateTime;
                // Every other editor searches text.
                default:
                    return SharedQuerySearchEditorType.String;
            }
        }

        public SharedQuerySortOrder MapSortOrder(SortOrder sortOrder)
        {
            switch (sortOrder)
            {
                case SortOrder.asc:
                    return SharedQuerySortOrder.Ascending;
                case SortOrder.desc:
                    return SharedQuerySortOrder.Descending;
                // None is the fallback for every value other than asc and desc.
                default:
                    return SharedQuerySortOrder.None;
            }
        }
        
        /// <summary>
        /// An unrecognised logic value combines conditions with AND, the same as SearchLogic.AND.
        /// </summary>
        public SharedQuerySearchLogic MapSearchLogic(SearchLogic searchLogic)
        {
            switch (searchLogic)
            {
                case SearchLogic.AND:
                    return SharedQuerySearchLogic.LogicAnd;
                case SearchLogic.OR:
                    return SharedQuerySearchLogic.LogicOr;
                default:
                    return SharedQuerySearchLogic.LogicAnd;
            }
        }
    }
}
