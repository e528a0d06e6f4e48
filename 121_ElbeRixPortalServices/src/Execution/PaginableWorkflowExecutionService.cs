namespace ElbeRix.Portal.Services.Execution
{
    using System;

    using ElbeRix.Portal.DTO.DataSource;
    using ElbeRix.Portal.Services.Workflow.WorkflowExecutors;

    /// <summary>
    /// Defines the <see cref="PaginableWorkflowExecutionService" />
    /// </summary>
    public class PaginableWorkflowExecutionService : IPaginableWorkflowExecutionService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaginableWorkflowExecutionService"/> class.
        /// </summary>
        /// <param name="paginableWorkflowExecutor">The paginableWorkflowExecutor<see cref="PaginableWorkflowExecutor"/></param>
        public PaginableWorkflowExecutionService(
            PaginableWorkflowExecutor paginableWorkflowExecutor)
        {
            // The constructor needs the concrete PaginableWorkflowExecutor. The property is typed
            // as the executor interface, so another implementation can only be assigned after
            // construction.
            this.WorkflowExecutor = paginableWorkflowExecutor ?? throw new ArgumentNullException(nameof(paginableWorkflowExecutor));
        }

        /// <summary>
        /// Gets or sets the WorkflowExecutor
        /// </summary>
        public IWorkflowExecutor<PaginableDataSourceExecutionResultDto, PaginableDataSourceExecutionDto> WorkflowExecutor { get; set; }

        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="paginableDataSourceExecutionDto">The paginableDataSourceExecutionDto<see cref="PaginableDataSourceExecutionDto"/></param>
        /// <returns>The <see cref="PaginableDataSourceExecutionResultDto"/></returns>
        public PaginableDataSourceExecutionResultDto Execute(PaginableDataSourceExecutionDto paginableDataSourceExecutionDto)
        {
            // Plain delegation. Unlike the query path, no query lookup or read-only session check
            // is done here.
            return this.WorkflowExecutor.Execute(paginableDataSourceExecutionDto);
        }
    }
}
