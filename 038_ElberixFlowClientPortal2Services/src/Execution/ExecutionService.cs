/*
 * Routes each data source execution by its DataSourceType: Workflow goes to
 * dataSourceExecutionService and every other type to queryExecutionService, for full, paginated
 * and header-only executions alike. Binary executions skip the check and always go to the workflow
 * service, since the query service does not support them.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;

namespace Elberix.Flow.Client.Portal2.Services.Execution
{
    public class ExecutionService : IExecutionService
    {
        private readonly IQueryExecutionService queryExecutionService;
        private readonly IDataSourceExecutionService dataSourceExecutionService;

        public ExecutionService(IQueryExecutionService queryExecutionService, IDataSourceExecutionService dataSourceExecutionService)
        {
            this.queryExecutionService = queryExecutionService ?? throw new ArgumentNullException(nameof(queryExecutionService));
            this.dataSourceExecutionService = dataSourceExecutionService ?? throw new ArgumentNullException(nameof(dataSourceExecutionService));
        }

        public async Task<DataSourceExecutionResultDto> ExecuteAsync(ISessionContext sessionContext, DataSourceExecution dataSourceExecution)
        {
            // Only Workflow is tested, so any other DataSourceType value, including ones added
            // later, falls through to the query service.
            if (dataSourceExecution.DataSourceType == DatasourceTypeDto.Workflow)
            {
                return await dataSourceExecutionService.ExecuteAsync(sessionContext, dataSourceExecution);
            }

            return await queryExecutionService.ExecuteAsync(sessionContext, dataSourceExecution);
        }

        public async Task<PaginableDataSourceExecutionResultDto> ExecutePaginableAsync(ISessionContext sessionContext, PaginableDataSourceExecution paginableDataSourceExecution)
        {
            if (paginableDataSourceExecution.DataSourceType == DatasourceTypeDto.Workflow)
            {
                return await dataSourceExecutionService.ExecutePaginableAsync(sessionContext, paginableDataSourceExecution);
            }

            return await queryExecutionService.ExecutePaginableAsync(sessionContext, paginableDataSourceExecution);
        }

        public async Task<DataSourceExecutionResultDto> ExecuteHeadersAsync(ISessionContext sessionContext, DataSourceExecution dataSourceExecution)
        {
            if (dataSourceExecution.DataSourceType == DatasourceTypeDto.Workflow)
            {
                return await dataSourceExecutionService.ExecuteHeadersAsync(sessionContext, dataSourceExecution);
            }

            return await queryExecutionService.ExecuteHeadersAsync(sessionContext, dataSourceExecution);
        }

        public async Task<Stream> ExecuteBinaryAsync(ISessionContext sessionContext, BinaryDataSourceExecution dataSourceExecution)
        {
            // There is no type check here; QueryExecutionService.ExecuteBinaryAsync throws
            // NotSupportedException, so binary requests must stay on the workflow path.
            return await dataSourceExecutionService.ExecuteBinaryAsync(sessionContext, dataSourceExecution);
        }
    }
}
