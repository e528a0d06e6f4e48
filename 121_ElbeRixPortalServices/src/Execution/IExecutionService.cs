/*
 * Contract that runs a data source execution, with the query and workflow execution services
 * exposed as settable properties.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.QueryExecutors;
using ElbeRix.Portal.Services.Workflow.WorkflowExecutors;

namespace ElbeRix.Portal.Services.Execution
{
    public interface IExecutionService
    {
        IQueryExecutionService QueryExecutionService { get; set; }

        IWorkflowExecutionService WorkflowExecutionService { get; set; }

        DataSourceExecutionResultDto Execute(DataSourceExecutionDto dataSourceExecutionDto);
    }
}
