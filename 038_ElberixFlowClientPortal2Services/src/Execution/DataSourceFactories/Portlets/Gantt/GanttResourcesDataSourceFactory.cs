/*
 * Produces the DataSourceExecution for a Gantt chart's resources, taking the data source type,
 * query connector and text, and workflow id and output variable from the Resources-prefixed
 * members of GanttConfiguration. Construction only forwards the strategy creator and portlet
 * service to DataSourceFactoryBase.
 */
using System;
using Microsoft.Extensions.Caching.Memory;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Plugins.Gantt;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Strategies;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Gantt
{
    public sealed class GanttResourcesDataSourceFactory : DataSourceFactoryBase<GanttConfiguration>, IGanttResourcesDataSourceFactory
    {
        public GanttResourcesDataSourceFactory(IDataSourceStrategyCreator dataSourceStrategyCreator,
                                                IPortletService portletService) : base(dataSourceStrategyCreator, portletService)
        {
        }

        public override DataSourceExecution GetDataSourceExecutionFromDbConfiguration(GanttConfiguration configuration)
        {
            // ResourcesWorkflow must be non-null. A non-Guid Id is tolerated and yields the
            // default Guid value.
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
