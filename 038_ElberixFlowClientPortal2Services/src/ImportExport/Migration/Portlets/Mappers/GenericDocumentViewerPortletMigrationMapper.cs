/*
 * Converts an exported document viewer portlet by reading the "dataColumnName" and
 * "fileNameColumn" properties into DataColumn and NameColumn, logging an error for each one that
 * is missing. It then builds a column list holding whichever of the two are set, with the data
 * column first. It also serializes the finished configuration into mappedPortlet.Configuration
 * itself, so every change to the configuration has to happen before that call.
 */
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Plugins.GenericDocumentViewer;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers;

public class GenericDocumentViewerPortletMigrationMapper : PortletMigrationMapperBase<GenericDocumentViewerConfiguration>
{
    public GenericDocumentViewerPortletMigrationMapper(IListOfValueMigrationMapper listOfValueMigrationMapper, IMigrationLogger migrationLogger, IJsonOperations jsonOperations, INcJsonConverter converter) : base(listOfValueMigrationMapper, migrationLogger, jsonOperations, converter)
    {
    }

    protected override void MapPortletData(IList<ContentExportDto> contents, Portal2.Dto.ImportExport.PortletExportDto mappedPortlet, GenericDocumentViewerConfiguration configuration, ExportDto<Portal.Dto.ImportExport.PortletExportDto> dataToMap)
    {
        mappedPortlet.PortletType = "GenericDocumentViewer";

        MapBasicGenericDocumentViewerProperties(dataToMap, configuration);

        configuration.ColumnsConfiguration = GetColumns(dataToMap.Data.Properties);

        // Serialization is the last step, so anything assigned to configuration after this call is
        // missing from the string stored here.
        mappedPortlet.Configuration = converter.SerializeObject(configuration);
    }

    private void MapBasicGenericDocumentViewerProperties(ExportDto<Portal.Dto.ImportExport.PortletExportDto> dataToMap, GenericDocumentViewerConfiguration config)
    {
        // Missing properties come back as empty strings, which the checks below treat as not
        // configured.
        config.DataColumn = GetStringValue(dataToMap.Data.Properties, "dataColumnName", "");
        config.NameColumn = GetStringValue(dataToMap.Data.Properties, "fileNameColumn", "");

        if (string.IsNullOrEmpty(config.NameColumn))
        {
            LogError("Name column not configured");
        }

        if (string.IsNullOrEmpty(config.DataColumn))
        {
            LogError("Data column not configured");
        }
    }

    /// <summary>
    /// Builds zero, one or two columns, each using the raw column name as both Name and
    /// DisplayName; empty names are skipped so no blank column is created.
    /// </summary>
    private List<ColumnConfiguration> GetColumns(IList<PortletPropertyExportDto> properties)
    {
        var columns = new List<ColumnConfiguration>();

        if (!string.IsNullOrEmpty(GetStringValue(properties, "dataColumnName", "")))
        {
            columns.Add(new ColumnConfiguration
            {
                DisplayName = GetStringValue(properties, "dataColumnName", ""),
                Name = GetStringValue(properties, "dataColumnName", ""),
            });
        }

        if (!string.IsNullOrEmpty(GetStringValue(properties, "fileNameColumn", "")))
        {
            columns.Add(new ColumnConfiguration
            {
                DisplayName = GetStringValue(properties, "fileNameColumn", ""),
                Name = GetStringValue(properties, "fileNameColumn", ""),
            });
        }

        return columns;
    }
}
