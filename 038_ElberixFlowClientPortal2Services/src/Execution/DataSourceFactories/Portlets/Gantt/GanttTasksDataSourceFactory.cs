/*
 * Creates the DataSourceExecution for a Gantt chart's tasks. Unlike its sibling factories, it
 * reads the unprefixed DataSourceType, Query and Workflow settings of GanttConfiguration. The
 * constructor only forwards its two dependencies to the base class.
 */
using System;
using Microsoft.Extensions.Caching.Memory;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Plugins.Gantt;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Strategies;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Gantt
{
    public sealed class GanttTasksDataSourceFactory : DataSourceFactoryBase<GanttConfiguration>, IGanttTasksDataSourceFactory
    {
        public GanttTasksDataSourceFactory(IDataSourceStrategyCreator dataSourceStrategyCreator,
                                            IPortletService portletService) : base(dataSourceStrategyCreator, portletService)
        {
        }

        public override DataSourceExecution GetDataSourceExecutionFromDbConfiguration(GanttConfiguration configuration)
        {
            // The result of TryParse is not checked, so a malformed Id reaches CreateInstance as
            // the default Guid value.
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
