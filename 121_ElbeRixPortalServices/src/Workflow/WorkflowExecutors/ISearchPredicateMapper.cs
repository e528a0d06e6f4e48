/*
 * Declares how portal data source search settings are translated into the shared query types, with
 * one mapping method per kind of setting.
 */
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.Services.Workflow.WorkflowExecutors
{
    public interface ISearchPredicateMapper
    {
        SharedQuerySearchOperator MapOperator(SearchOperator op);
        SharedQuerySearchEditorType MapEditor(EditorType type);
        SharedQuerySortOrder MapSortOrder(SortOrder sortOrder);
        SharedQuerySearchLogic MapSearchLogic(SearchLogic searchLogic);
    }
}
