/*
 * Data source settings that can sanitise their own content.
 */
using Newtonsoft.Json;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

public interface IDataSourceConfiguration
{
    void MakeSafeContent();
}
