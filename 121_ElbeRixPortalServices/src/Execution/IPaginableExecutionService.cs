/*
 * Paginated counterpart of the execution contract: it runs a paginable data source execution, with
 * paginable query and workflow execution services as settable properties.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.QueryExecutors;
using ElbeRix.Portal.Services.Workflow.WorkflowExecutors;

namespace ElbeRix.Portal.Services.Execution
{
    public interface IPaginableExecutionService
    {
        IPaginableQueryExecutionService QueryExecutionService { get; set; }

        IPaginableWorkflowExecutionService WorkflowExecutionService { get; set; }

        PaginableDataSourceExecutionResultDto Execute(PaginableDataSourceExecutionDto dataSourceExecutionDto);
    }
}
