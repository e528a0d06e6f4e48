/*
 * Entry point for standard data source requests. The incoming DataSourceExecutionDto is copied
 * field by field into a DataSourceExecution. That execution then goes, with the dto's portlet id,
 * to the base Create, which merges it with the portlet's stored StandardDataSourceConfiguration
 * through the session's strategy. The override below supplies the stored side: source type,
 * connector, query, workflow id and output variable.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Strategies;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories
{
    public sealed class StandardDataSourceExecutionFactory : DataSourceFactoryBase<StandardDataSourceConfiguration>, IStandardDataSourceExecutionFactory
    {
        public StandardDataSourceExecutionFactory(IDataSourceStrategyCreator dataSourceStrategyCreator, IPortletService portletService)
            : base(dataSourceStrategyCreator, portletService)
        {
        }

        /// <summary>
        /// Builds the request-side execution without validating it. Checks on the query text and
        /// connector happen in the strategy picked by the base Create.
        /// </summary>
        public DataSourceExecution Create(ISessionContext context, DataSourceExecutionDto dataSourceExecutionDto)
        {
            var dataSourceExecutionFromRequest = DataSourceExecution.CreateInstance(
                dataSourceType: dataSourceExecutionDto.DataSourceType,
                connectorName: dataSourceExecutionDto.ConnectorName,
                queryText: dataSourceExecutionDto.Query,
                workflowId: dataSourceExecutionDto.WorkflowId,
                outputVariable: dataSourceExecutionDto.OutputVariable,
                ignoreExecutionCheck: dataSourceExecutionDto.IgnoreExecutionCheck,
                checkColumnsForFiltering: dataSourceExecutionDto.CheckColumnsForFiltering,
                refreshWorkflowCache: dataSourceExecutionDto.RefreshWorkflowCache,
                useIndividualCache: dataSourceExecutionDto.UseIndividualCache,
                useGlobalVariables: dataSourceExecutionDto.UseGlobalVariables,
                group: dataSourceExecutionDto.Group,
                search: dataSourceExecutionDto.Search,
                sort: dataSourceExecutionDto.Sort,
                rowFilter: dataSourceExecutionDto.RowFilter,
                globalVariables: dataSourceExecutionDto.GlobalVariables,
                skipGlobalVariablesValidationLogic: dataSourceExecutionDto.SkipGlobalVariablesValidationLogic);

            // A PortletId of 0 means no stored configuration is read, and the strategy receives
            // null.
            return Create(context, dataSourceExecutionFromRequest, dataSourceExecutionDto.PortletId);
        }

        /// <summary>
        /// Copies both the query part and the workflow part whatever the DataSourceType is. The
        /// regular-user strategy takes all five of these values from here, and the runtime options
        /// stay at defaults because the strategies read them from the request.
        /// </summary>
        public override DataSourceExecution GetDataSourceExecutionFromDbConfiguration(StandardDataSourceConfiguration configuration)
        {
            // If the stored workflow id is null or is not a GUID, TryParse leaves id as Guid.Empty
            // and its return value is ignored.
            Guid.TryParse(configuration.Workflow.Id, out Guid id);
            return DataSourceExecution.CreateInstance(
                dataSourceType: configuration.DataSourceType,
                connectorName: configuration.Query.ConnectorName,
                queryText: configuration.Query.QueryText,
                workflowId: id,
                outputVariable: configuration.Workflow.OutputVariable,
                ignoreExecutionCheck: false,
                checkColumnsForFiltering: false,
                refreshWorkflowCache: false,
                useIndividualCache: false,
                useGlobalVariables: false,
                group: null,
                search: null,
                sort: null,
                rowFilter: null,
                globalVariables: null,
                skipGlobalVariablesValidationLogic: false);
        }
    }
}
