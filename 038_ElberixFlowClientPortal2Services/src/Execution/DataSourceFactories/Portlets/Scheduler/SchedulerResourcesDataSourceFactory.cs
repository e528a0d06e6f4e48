/*
 * Maps a SchedulerConfiguration to the DataSourceExecution for a scheduler's resources. Its data
 * source type, query connector and text, and workflow id and output variable come from the
 * Resources-prefixed settings. The constructor does nothing beyond handing both dependencies to
 * DataSourceFactoryBase.
 */
using System;
using Microsoft.Extensions.Caching.Memory;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Plugins.Scheduler;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Strategies;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Scheduler
{
    public class SchedulerResourcesDataSourceFactory : DataSourceFactoryBase<SchedulerConfiguration>, ISchedulerResourcesDataSourceFactory
    {
        public SchedulerResourcesDataSourceFactory(
            IDataSourceStrategyCreator dataSourceStrategyCreator, IPortletService portletService) : base(dataSourceStrategyCreator, portletService)
        {
        }

        public override DataSourceExecution GetDataSourceExecutionFromDbConfiguration(SchedulerConfiguration configuration)
        {
            // Parsing never throws here. Without a valid Guid, workflowId stays at the default
            // Guid value and is passed on as it is.
            Guid.TryParse(configuration.ResourcesWorkflow.Id, out Guid workflowId);

            return DataSourceExecution.CreateInstance(configuration.ResourcesDataSourceType,
                configuration.ResourcesQuery.ConnectorName,
                configuration.ResourcesQuery.QueryText,
                workflowId,
                configuration.ResourcesWorkflow.OutputVariable,
                false, false, false, false, false, null, null, null, null, null);
        }
    }
}
