using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Flow.Communication.DC.QuerySettings;

namespace ElbeRix.Portal.Services.Workflow.WorkflowExecutors
{
    /// <summary>
    /// Translates portal search settings into the enums the workflow engine's shared query settings
    /// expect; every mapper falls back to a value instead of throwing on an unlisted member.
    /// </summary>
    public class SearchPredicateMapper : ISearchPredicateMapper
    {
        public SharedQuerySearchOperator MapOperator(SearchOperator op)
        {
            switch (op)
            {
                case SearchOperator.Equal:
                    return SharedQuerySearchOperator.Equal;
                case SearchOperator.NotEqual:
                    return SharedQuerySearchOperator.NotEqual;
                case SearchOperator.Greater:
                    return SharedQuerySearchOperator.Greater;
                case SearchOperator.GreaterOrEqual:
                    return SharedQuerySearchOperator.GreaterOrEqual;
                case SearchOperator.Less:
                    return SharedQuerySearchOperator.Less;
                case SearchOperator.LessOrEqual:
                    return SharedQuerySearchOperator.LessOrEqual;
                // The portal's Like and NotLike become the engine's Contains and NotContains, so
                // matching is by substring rather than by pattern.
                case SearchOperator.Like:
                    return SharedQuerySearchOperator.Contains;
                case SearchOperator.NotLike:
                    return SharedQuerySearchOperator.NotContains;
                case SearchOperator.StartsWith:
                    return SharedQuerySearchOperator.StartsWith;
                case SearchOperator.EndsWith:
                    return SharedQuerySearchOperator.EndsWith;
                case SearchOperator.NotStartsWith:
                    return SharedQuerySearchOperator.NotStartsWith;
                case SearchOperator.NotEndsWith:
                    return SharedQuerySearchOperator.NotEndsWith;
                case SearchOperator.Negative:
                    return SharedQuerySearchOperator.Negative;
                case SearchOperator.Positive:
                    return SharedQuerySearchOperator.Positive;
                // Any operator not listed here is searched as Equal, so a newly added portal
                // operator silently behaves as equality until it gets its own case.
                default:
                    return SharedQuerySearchOperator.Equal;
            }
        }

        /// <summary>
        /// Several portal editor kinds collapse onto one engine editor; the text variants differ
        /// only in value type, which the engine editor does not carry.
        /// </summary>
        public SharedQuerySearchEditorType MapEditor(EditorType type)
        {
            switch (type)
            {
                case EditorType.TextInt:
                case EditorType.TextString:
                case EditorType.TextDouble:
                    return SharedQuerySearchEditorType.Edit;
                case EditorType.Lov:
                    return SharedQuerySearchEditorType.Search;
                case EditorType.NumericDouble:
                case EditorType.Numeric:
                    return SharedQuerySearchEditorType.NumericUpDown;
                case EditorType.Checkbox:
                    return SharedQuerySearchEditorType.CheckBox;
                // Unknown editor types render as a check box, the same as Checkbox itself.
                default:
                    return SharedQuerySearchEditorType.CheckBox;
            }
        }

        public SharedQuerySortOrder MapSortOrder(SortOrder sortOrder)
        {
            switch (sortOrder)
            {
                case SortOrder.First:
                    return SharedQuerySortOrder.First;
                case SortOrder.Last:
                    return SharedQuerySortOrder.Last;
                // None is the fallback for every value other than First and Last.
                default:
                    return SharedQuerySortOrder.None;
            }
        }
        
        public SharedQuerySearchLogic MapSearchLogic(SearchLogic searchLogic)
        {
            switch (searchLogic)
            {
                case SearchLogic.And:
                    return SharedQuerySearchLogic.And;
                case SearchLogic.Or:
                    return SharedQuerySearchLogic.Or;
                // Unknown search logic combines predicates with And.
                default:
                    return SharedQuerySearchLogic.And;
            }
        }
    }
}
