namespace ElbeRix.Portal.Services.Execution
{
    using System;

    using ElbeRix.Portal.DAL.Enums;
    using ElbeRix.Portal.DTO.DataSource;

    /// <summary>
    /// Defines the <see cref="ExecutionService" />
    /// </summary>
    public class ExecutionService : IExecutionService
    {
        /// <summary>
        /// Defines the WorkflowDataSourceType
        /// </summary>
        private static readonly string WorkflowDataSourceType = DataSourceType.Workflow.ToString();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecutionService"/> class.
        /// </summary>
        /// <param name="workflowExecutionService">The workflowExecutionService<see cref="IWorkflowExecutionService"/></param>
        /// <param name="queryExecutionService">The queryExecutionService<see cref="IQueryExecutionService"/></param>
        public ExecutionService(
            IWorkflowExecutionService workflowExecutionService,
            IQueryExecutionService queryExecutionService)
        {
            // Both services are required. A null argument fails here, at construction, rather than
            // on the first Execute call.
            this.QueryExecutionService = queryExecutionService ?? throw new ArgumentNullException(nameof(queryExecutionService));
            this.WorkflowExecutionService = workflowExecutionService ?? throw new ArgumentNullException(nameof(workflowExecutionService));
        }

        /// <summary>
        /// Gets or sets the QueryExecutionService
        /// </summary>
        public IQueryExecutionService QueryExecutionService { get; set; }

        /// <summary>
        /// Gets or sets the WorkflowExecutionService
        /// </summary>
        public IWorkflowExecutionService WorkflowExecutionService { get; set; }

        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="dataSourceExecutionDto">The dataSourceExecutionDto<see cref="DataSourceExecutionDto"/></param>
        /// <returns>The <see cref="DataSourceExecutionResultDto"/></returns>
        public DataSourceExecutionResultDto Execute(DataSourceExecutionDto dataSourceExecutionDto)
        {
            // Routing is by exact, case-sensitive string equality with the name of
            // DataSourceType.Workflow. Every other value, including null or a differently cased
            // name, goes to the query service.
            return dataSourceExecutionDto.DataSourceType == WorkflowDataSourceType
                ? this.WorkflowExecutionService.Execute(dataSourceExecutionDto)
                : this.QueryExecutionService.Execute(dataSourceExecutionDto);
        }
    }
}
