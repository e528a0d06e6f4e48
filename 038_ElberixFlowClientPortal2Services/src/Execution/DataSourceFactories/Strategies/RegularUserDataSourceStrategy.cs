/*
 * Strategy for non-admin users. What to fetch comes only from the portlet's stored configuration.
 * The request supplies only options such as flags, grouping, search, sort, row filter and global
 * variables.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Services.Execution.Exceptions;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Strategies
{
    public class RegularUserDataSourceStrategy : IDataSourceStrategy
    {
        public DataSourceExecution Execute(DataSourceExecution executionFromRequest, DataSourceExecution executionFromDb)
        {
            // Without a stored configuration, as with portlet id 0 in DataSourceFactoryBase, a
            // regular user has nothing to run.
            if (executionFromDb == null)
            {
                throw new DataSourceException($"Data Source configuration do not exists");
            }
            // A request that carries its own query text or connector name is rejected outright
            // rather than ignored.
            if (!string.IsNullOrEmpty(executionFromRequest.Query)
                || !string.IsNullOrEmpty(executionFromRequest.ConnectorName))
            {
                throw new DataSourceException($"Query cannot be executed");
            }

            // The source type, connector, query, workflow id and output variable come from
            // storage, and everything else comes from the request, with
            // skipGlobalVariablesValidationLogic forced to false.
            return DataSourceExecution.CreateInstance(
                dataSourceType: executionFromDb.DataSourceType,
                connectorName: executionFromDb.ConnectorName,
                queryText: executionFromDb.Query,
                workflowId: executionFromDb.WorkflowId,
                outputVariable: executionFromDb.OutputVariable,
                ignoreExecutionCheck: executionFromRequest.IgnoreExecutionCheck,
                checkColumnsForFiltering: executionFromRequest.CheckColumnsForFiltering,
                refreshWorkflowCache: executionFromRequest.RefreshWorkflowCache,
                useIndividualCache: executionFromRequest.UseIndividualCache,
                useGlobalVariables: executionFromRequest.UseGlobalVariables,
                group: executionFromRequest.Group,
                search: executionFromRequest.Search,
                sort: executionFromRequest.Sort,
                rowFilter: executionFromRequest.RowFilter,
                globalVariables: executionFromRequest.GlobalVariables,
                skipGlobalVariablesValidationLogic: false);
        }
    }
}
