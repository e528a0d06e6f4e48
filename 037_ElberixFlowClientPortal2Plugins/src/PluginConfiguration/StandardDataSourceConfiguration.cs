/*
 * Base for plugins that read from a data source: source type, query, workflow and column list. The
 * constructor makes the type a database source and creates every nested object, so subclasses can
 * write Query.ConnectorName or add columns at once. MakeSafeContent clears only the query's
 * connector name and text, leaving the type, workflow and columns as they are.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public class StandardDataSourceConfiguration : PluginConfigurationBase, IDataSourceConfiguration
    {
        public string DataSourceType { get; set; }
        public QueryConfiguration Query { get; set; }
        public WorkflowConfiguration Workflow { get; set; }
        public IEnumerable<ColumnConfiguration> ColumnsConfiguration { get; set; }

        public StandardDataSourceConfiguration()
        {
            DataSourceType = DatasourceTypeDto.Database;
            Query = new QueryConfiguration();
            Workflow = new WorkflowConfiguration();
            ColumnsConfiguration = new List<ColumnConfiguration>();
        }

        /// <inheritdoc />
        public override void MakeSafeContent()
        {
            Query.ConnectorName = null;
            Query.QueryText = null;
        }
    }
}
