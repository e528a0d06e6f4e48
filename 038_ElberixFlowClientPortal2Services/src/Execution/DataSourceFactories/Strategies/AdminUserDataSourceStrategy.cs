/*
 * Strategy for administrators. The request's own query and settings are used as given. The stored
 * portlet configuration is consulted only to fill in a database query that the request left out.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Services.Execution.Exceptions;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Strategies
{
    public class AdminUserDataSourceStrategy : IDataSourceStrategy
    {
        public DataSourceExecution Execute(DataSourceExecution executionFromRequest, DataSourceExecution executionFromDb)
        {
            bool isQueryEmpty = string.IsNullOrEmpty(executionFromRequest.Query);
            bool isConnectorNameEmpty = string.IsNullOrEmpty(executionFromRequest.ConnectorName);

            // Only a Database request missing its query or its connector is completed from
            // storage. Workflow requests and complete database requests are returned unchanged
            // below. Example: a Database request with a connector set and an empty query takes
            // both the connector and the query from the stored execution, which replaces the
            // request's own connector too.
            if (executionFromRequest.DataSourceType == DatasourceTypeDto.Database && (isQueryEmpty || isConnectorNameEmpty))
            {
                // A null stored execution comes from portlet id 0 in DataSourceFactoryBase.
                if (executionFromDb == null)
                {
                    throw new DataSourceException($"Data Source configuration does not exist");
                }
                return DataSourceExecution.CreateInstance(
                    dataSourceType: executionFromRequest.DataSourceType,
                    connectorName: executionFromDb.ConnectorName,
                    queryText: executionFromDb.Query,
                    workflowId: executionFromRequest.WorkflowId,
                    outputVariable: executionFromRequest.OutputVariable,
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

            return executionFromRequest;
        }
    }
}
