/*
 * Maps a scheduler portlet's stored assignments settings into a DataSourceExecution for the
 * portlet flow in DataSourceFactoryBase. The query fields and the workflow fields are both copied,
 * whatever the data source type. Every request-side option is left false or null, because the
 * strategies take those values from the request.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Plugins.Scheduler;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Strategies;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Scheduler
{
    public class SchedulerAssignmentsDataSourceFactory(
        IDataSourceStrategyCreator dataSourceStrategyCreator,
        IPortletService portletService) : DataSourceFactoryBase<SchedulerConfiguration>(dataSourceStrategyCreator, portletService), ISchedulerAssignmentsDataSourceFactory
    {
        public override DataSourceExecution GetDataSourceExecutionFromDbConfiguration(SchedulerConfiguration configuration)
        {
            // A null or malformed workflow id leaves id as Guid.Empty; the parse result is
            // discarded, so no error is raised.
            _ = Guid.TryParse(configuration.AssignmentsWorkflow.Id, out Guid id);
            return DataSourceExecution.CreateInstance(
                dataSourceType: configuration.AssignmentsDataSourceType,
                connectorName: configuration.AssignmentsQuery.ConnectorName,
                queryText: configuration.AssignmentsQuery.QueryText,
                workflowId: id,
                outputVariable: configuration.AssignmentsWorkflow.OutputVariable,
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
