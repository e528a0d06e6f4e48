/*
 * Builds the DataSourceExecution for a scheduler's tasks from the unprefixed DataSourceType, Query
 * and Workflow settings of SchedulerConfiguration. The constructor only forwards the strategy
 * creator and portlet service to the base class.
 */
using System;
using Microsoft.Extensions.Caching.Memory;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Plugins.Scheduler;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Strategies;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Scheduler
{
    public class SchedulerTasksDataSourceFactory : DataSourceFactoryBase<SchedulerConfiguration>, ISchedulerTasksDataSourceFactory
    {
        public SchedulerTasksDataSourceFactory(
            IDataSourceStrategyCreator dataSourceStrategyCreator, IPortletService portletService) : base(dataSourceStrategyCreator, portletService)
        {
        }

        public override DataSourceExecution GetDataSourceExecutionFromDbConfiguration(SchedulerConfiguration configuration)
        {
            // Workflow and Query must be non-null. A malformed Id reaches CreateInstance as the
            // default Guid value.
            Guid.TryParse(configuration.Workflow.Id, out Guid workflowId);

            return DataSourceExecution.CreateInstance(configuration.DataSourceType,
                configuration.Query.ConnectorName,
                configuration.Query.QueryText,
                workflowId,
                configuration.Workflow.OutputVariable,
                false, false, false, false, false, null, null, null, null, null);
        }
    }
}
