/*
 * Builds a DataSourceExecution for a list of values from the stored configuration found by id.
 * Database sources become query executions, and every other type becomes a workflow execution. The
 * caller's row filter and global variables pass through unchanged, while grouping, search and sort
 * start empty. No session or strategy is consulted here, so the user's role plays no part.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Services.ListOfValues;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories
{
    public class ListOfValueDataSourceExecutionFactory : IListOfValueDataSourceExecutionFactory
    {
        private readonly IListOfValuesService listOfValuesService;

        public ListOfValueDataSourceExecutionFactory(IListOfValuesService listOfValuesService)
        {
            this.listOfValuesService = listOfValuesService ?? throw new ArgumentNullException(nameof(listOfValuesService));
        }

        public DataSourceExecution? Create(Guid id, Dictionary<string, object?>? rowFilter, Dictionary<string, string>? globalVariables)
        {
            // A missing configuration ends the call with a DataSourceException instead of a null
            // result.
            StandardDataSourceConfiguration? configuration = listOfValuesService.GetConfiguration(id)
                ?? throw new Exceptions.DataSourceException($"Data Source configuration does not exist");

            if (configuration.DataSourceType == DatasourceTypeDto.Database)
            {
                // Both the query text and the connector name must be non-empty. A null Query
                // object also fails this check, so the dereferences below are reached only when
                // both values are set.
                if (string.IsNullOrEmpty(configuration.Query?.QueryText)
                    || string.IsNullOrEmpty(configuration.Query?.ConnectorName))
                {
                    throw new Exceptions.DataSourceException($"Data Source query configuration is incorrect");
                }

                return DataSourceExecution.CreateQueryExecutionInstance(
                    dataSourceType: configuration.DataSourceType,
                    connectorName: configuration.Query.ConnectorName,
                    query: configuration.Query.QueryText,
                    ignoreExecutionCheck: false,
                    checkColumnsForFiltering: false,
                    group: new GroupPredicateDto(),
                    search: [],
                    sort: [],
                    rowFilter: rowFilter,
                    globalVariables: globalVariables);
            }
            else
            {
                // Any type other than Database lands here, and both the workflow id and the output
                // variable must be set.
                if (string.IsNullOrEmpty(configuration.Workflow?.Id)
                    || string.IsNullOrEmpty(configuration.Workflow?.OutputVariable))
                {
                    throw new Exceptions.DataSourceException($"Data Source workflow configuration is incorrect");
                }

                return DataSourceExecution.CreateWorkflowExecutionInstance(
                    dataSourceType: configuration.DataSourceType,
                    workflowId: Guid.Parse(configuration.Workflow.Id),
                    outputVariable: configuration.Workflow.OutputVariable,
                    refreshWorkflowCache: false,
                    useIndividualCache: false,
                    useGlobalVariables: configuration.Workflow.UseGlobalVariables,
                    group: new GroupPredicateDto(),
                    search: [],
                    sort: [],
                    rowFilter: rowFilter,
                    globalVariables: globalVariables);
            }
        }
    }
}
