/*
 * Contract for filling an execution request, in place, from a portlet's stored standard
 * data-source configuration.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Services.Execution
{
    public interface IDataSourceConfigurationMapper
    {
        void Map(StandardDataSourceConfiguration standardDataSourceConfiguration, DataSourceExecutionDto dataSourceExecutionDto);
    }
}
