/*
 * Declares the translation between the portal's data source DTOs and the shared workflow and query
 * communication types. The three Create methods return nothing and fill a
 * DataSourceExecutionResultDto that the caller passes in, using either a workflow response or a
 * group predicate. The Map methods convert query settings, sort and group predicates, and the
 * operator, editor, sort order and search logic enums into their shared query counterparts.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Server.Communication.DataOverWorkflow;
using Elberix.Flow.Client.Portal2.Server.Communication.QuerySettings;

namespace Elberix.Flow.Client.Portal2.Services.Execution
{
    public interface ISharedDataSourceMapper
    {
        void CreateGroups(GroupPredicateDto groupPredicate, DataSourceExecutionResultDto result);
        void CreateHeaders(SharedDataSourceWorkflowResponse workflowExecutionResult, DataSourceExecutionResultDto result);
        void CreateRows(SharedDataSourceWorkflowResponse workflowExecutionResult, DataSourceExecutionResultDto result);
        SharedQuerySettings MapQuerySettings(PaginableDataSourceExecution workflowExecution);
        SharedQuerySortPredicate MapGroup(GroupPredicateDto group);
        /// <summary>
        /// Sort maps a sequence to a list, while MapGroup above maps one group to one
        /// SharedQuerySortPredicate, so a group is expressed in the same type as a sort entry.
        /// </summary>
        List<SharedQuerySortPredicate> MapSort(IEnumerable<SortPredicateDto> sort);
        SharedQuerySearchOperator MapOperator(SearchOperator op);
        SharedQuerySearchEditorType MapEditor(EditorType type);
        SharedQuerySortOrder MapSortOrder(SortOrder sortOrder);
        SharedQuerySearchLogic MapSearchLogic(SearchLogic searchLogic);
    }
}
