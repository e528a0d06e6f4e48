/*
 * Converts an exported tree portlet into a tree configuration by reading the start value and the
 * title, node, parent and has-children column names from the properties. ShowRoot is derived from
 * displayType. A column list is then built from those names in a fixed order, node, parent, title,
 * has-children, with Order 0 to 3. Each of the first three that is missing is logged as an error,
 * while has-children is optional. Every run gives each column a new random Id.
 */
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Plugins.GenericTree;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers;
public class GenericTreePortletMigrationMapper : PortletMigrationMapperBase<GenericTreeConfiguration>
{
    public GenericTreePortletMigrationMapper(IListOfValueMigrationMapper listOfValueMigrationMapper, IMigrationLogger migrationLogger, IJsonOperations jsonOperations, INcJsonConverter converter) : base(listOfValueMigrationMapper, migrationLogger, jsonOperations, converter)
    {
    }

    protected override void MapPortletData(IList<ContentExportDto> contents, Portal2.Dto.ImportExport.PortletExportDto mappedPortlet, GenericTreeConfiguration configuration, ExportDto<Portal.Dto.ImportExport.PortletExportDto> dataToMap)
    {
        mappedPortlet.PortletType = "GenericTree";
        var columnsConfigs = new List<ColumnConfiguration>();

        configuration.TreeNodesConfiguration = new()
        {
            StartValue = GetStringValue(dataToMap.Data.Properties, "startNodeValue"),
            NameColumnName = GetStringValue(dataToMap.Data.Properties, "title"),
            NodeColumnName = GetStringValue(dataToMap.Data.Properties, "node"),
            ParentColumnName = GetStringValue(dataToMap.Data.Properties, "parentNode"),
            HasChildrenColumnName = GetStringValue(dataToMap.Data.Properties, "hasChildren"),
        };

        // A start value containing '{' is dropped entirely rather than cleaned, so "{abc}" becomes
        // null and only a warning is logged.
        if (!string.IsNullOrEmpty(configuration.TreeNodesConfiguration.StartValue) && configuration.TreeNodesConfiguration.StartValue.Contains('{'))
        {
            LogWarning("{} syntax is no longer needed in start value");
            configuration.TreeNodesConfiguration.StartValue = null;
        }

        var displayType = GetStringValue(dataToMap.Data.Properties, "displayType");
        // Only the exact string "Node" shows the root; any other value, or none, gives false.
        configuration.TreeNodesConfiguration.ShowRoot = displayType == "Node";

        if (string.IsNullOrEmpty(configuration.TreeNodesConfiguration.NodeColumnName))
        {
            LogError("Node column name not configured");
        }
        else
        {
            // Each role has a fixed Order, so a missing column leaves a gap; with no parent column
            // the orders are 0, 2 and 3.
            columnsConfigs.Add(new ColumnConfiguration()
            {
                DataType = Portal2.Plugins.Common.DataType.Text,
                Name = configuration.TreeNodesConfiguration.NodeColumnName,
                DisplayName = configuration.TreeNodesConfiguration.NodeColumnName,
                Id = Guid.NewGuid(),
                Order = 0
            });
        }


        if (string.IsNullOrEmpty(configuration.TreeNodesConfiguration.ParentColumnName))
        {
            LogError("Parent column name not configured");
        }
        else
        {
            columnsConfigs.Add(new ColumnConfiguration()
            {
                DataType = Portal2.Plugins.Common.DataType.Text,
                Name = configuration.TreeNodesConfiguration.ParentColumnName,
                DisplayName = configuration.TreeNodesConfiguration.ParentColumnName,
                Id = Guid.NewGuid(),
                Order = 1
            });
        }

        if (string.IsNullOrEmpty(configuration.TreeNodesConfiguration.NameColumnName))
        {
            LogError("Title column name not configured");
        }
        else
        {
            columnsConfigs.Add(new ColumnConfiguration()
            {
                DataType = Portal2.Plugins.Common.DataType.Text,
                Name = configuration.TreeNodesConfiguration.NameColumnName,
                DisplayName = configuration.TreeNodesConfiguration.NameColumnName,
                Id = Guid.NewGuid(),
                Order = 2
            });
        }

        // The has-children column is optional, so its absence is not logged.
        if (!string.IsNullOrEmpty(configuration.TreeNodesConfiguration.HasChildrenColumnName))
        {
            columnsConfigs.Add(new ColumnConfiguration()
            {
                DataType = Portal2.Plugins.Common.DataType.Text,
                Name = configuration.TreeNodesConfiguration.HasChildrenColumnName,
                DisplayName = configuration.TreeNodesConfiguration.HasChildrenColumnName,
                Id = Guid.NewGuid(),
                Order = 3
            });
        }

        configuration.ColumnsConfiguration = columnsConfigs;

        // As in the chart mapper, the message is logged either way: as an error when no column was
        // built, as a warning otherwise.
        if (!configuration.ColumnsConfiguration.Any())
        {
            LogError("Please execute your query");
        }
        else
        {
            LogWarning("Please execute your query");
        }
    }
}
