/*
 * Turns a MapConfiguration into the DataSourceExecution for a map's real-time data, using the
 * RealTime-prefixed data source type, query connector and text, and workflow id and output
 * variable. The constructor just forwards its dependencies to DataSourceFactoryBase.
 */
using System;
using Microsoft.Extensions.Caching.Memory;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Plugins.Map;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Strategies;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Map
{
    public class MapRealTimeDataSourceFactory : DataSourceFactoryBase<MapConfiguration>, IMapRealTimeDataSourceFactory
    {
        public MapRealTimeDataSourceFactory(
            IDataSourceStrategyCreator dataSourceStrategyCreator, IPortletService portletService) : base(dataSourceStrategyCreator, portletService)
        {
        }

        public override DataSourceExecution GetDataSourceExecutionFromDbConfiguration(MapConfiguration configuration)
        {
            // RealTimeWorkflow and RealTimeQuery are dereferenced directly. A non-Guid Id gives
            // the default Guid value instead of an error.
            Guid.TryParse(configuration.RealTimeWorkflow.Id, out Guid workflowId);

            return DataSourceExecution.CreateInstance(configuration.RealTimeDataSourceType,
                configuration.RealTimeQuery.ConnectorName,
                configuration.RealTimeQuery.QueryText,
                workflowId,
                configuration.RealTimeWorkflow.OutputVariable,
                false, false, false, false, false, null, null, null, null, null);
        }
    }
}
