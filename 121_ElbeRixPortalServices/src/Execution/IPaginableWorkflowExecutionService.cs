/*
 * Contract that runs a paginable execution through a settable workflow executor typed to the
 * paginable input and result DTOs.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Workflow.WorkflowExecutors;

namespace ElbeRix.Portal.Services.Execution
{
    public interface IPaginableWorkflowExecutionService
    {
        IWorkflowExecutor<PaginableDataSourceExecutionResultDto, PaginableDataSourceExecutionDto> WorkflowExecutor { get; set; }

        PaginableDataSourceExecutionResultDto Execute(PaginableDataSourceExecutionDto paginableDataSourceExecutionDto);
    }
}
