/*
 * Turns a MapConfiguration into the DataSourceExecution for a map's static data, reading the
 * Static-prefixed data source type, query connector and text, and workflow id and output variable.
 * Construction only passes its dependencies on to DataSourceFactoryBase.
 */
using System;
using Microsoft.Extensions.Caching.Memory;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Plugins.Map;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Strategies;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Map
{
    public class MapStaticDataSourceFactory : DataSourceFactoryBase<MapConfiguration>, IMapStaticDataSourceFactory
    {
        public MapStaticDataSourceFactory(
            IDataSourceStrategyCreator dataSourceStrategyCreator, IPortletService portletService) : base(dataSourceStrategyCreator, portletService)
        {
        }

        public override DataSourceExecution GetDataSourceExecutionFromDbConfiguration(MapConfiguration configuration)
        {
            // StaticWorkflow must be non-null. An Id that does not parse leaves workflowId at the
            // default Guid value.
            Guid.TryParse(configuration.StaticWorkflow.Id, out Guid workflowId);

            return DataSourceExecution.CreateInstance(configuration.StaticDataSourceType,
                configuration.StaticQuery.ConnectorName,
                configuration.StaticQuery.QueryText,
                workflowId,
                configuration.StaticWorkflow.OutputVariable,
                false, false, false, false, false, null, null, null, null, null);
        }
    }
}
