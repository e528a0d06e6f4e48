/*
 * Contract that runs a data source execution through a settable workflow executor for the
 * non-paginated DTOs.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Workflow.WorkflowExecutors;

namespace ElbeRix.Portal.Services.Execution
{
    public interface IWorkflowExecutionService
    {
        IWorkflowExecutor<DataSourceExecutionResultDto, DataSourceExecutionDto> WorkflowExecutor { get; set; }

        DataSourceExecutionResultDto Execute(DataSourceExecutionDto dataSourceExecutionDto);
    }
}
