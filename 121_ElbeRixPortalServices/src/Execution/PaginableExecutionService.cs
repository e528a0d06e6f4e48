namespace ElbeRix.Portal.Services.Execution
{
    using System;

    using ElbeRix.Portal.DAL.Enums;
    using ElbeRix.Portal.DTO.DataSource;

    /// <summary>
    /// Defines the <see cref="PaginableExecutionService" />
    /// </summary>
    public class PaginableExecutionService : IPaginableExecutionService
    {
        /// <summary>
        /// Defines the WorkflowDataSourceType
        /// </summary>
        private static readonly string WorkflowDataSourceType = DataSourceType.Workflow.ToString();

        /// <summary>
        /// Initializes a new instance of the <see cref="PaginableExecutionService"/> class.
        /// </summary>
        /// <param name="workflowExecutionService">The workflowExecutionService<see cref="IPaginableWorkflowExecutionService"/></param>
        /// <param name="queryExecutionService">The queryExecutionService<see cref="IPaginableQueryExecutionService"/></param>
        public PaginableExecutionService(
            IPaginableWorkflowExecutionService workflowExecutionService,
            IPaginableQueryExecutionService queryExecutionService)
        {
            // Both paginated services must be supplied. A null argument fails at construction
            // rather than during dispatch.
            this.QueryExecutionService = queryExecutionService ?? throw new ArgumentNullException(nameof(queryExecutionService));
            this.WorkflowExecutionService = workflowExecutionService ?? throw new ArgumentNullException(nameof(workflowExecutionService));
        }

        /// <summary>
        /// Gets or sets the QueryExecutionService
        /// </summary>
        public IPaginableQueryExecutionService QueryExecutionService { get; set; }

        /// <summary>
        /// Gets or sets the WorkflowExecutionService
        /// </summary>
        public IPaginableWorkflowExecutionService WorkflowExecutionService { get; set; }
        
        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="dataSourceExecutionDto">The dataSourceExecutionDto<see cref="PaginableDataSourceExecutionDto"/></param>
        /// <returns>The <see cref="PaginableDataSourceExecutionResultDto"/></returns>
        public PaginableDataSourceExecutionResultDto Execute(PaginableDataSourceExecutionDto dataSourceExecutionDto)
        {
            // Only a DataSourceType equal, case-sensitively, to the Workflow enum name takes the
            // workflow path. Anything else, null included, runs as a query. A null DTO throws
            // NullReferenceException here.
            return dataSourceExecutionDto.DataSourceType == WorkflowDataSourceType
                ? this.WorkflowExecutionService.Execute(dataSourceExecutionDto)
                : this.QueryExecutionService.Execute(dataSourceExecutionDto);
        }
    }
}
