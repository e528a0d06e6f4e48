/*
 * Converts an exported chart portlet into the new chart configuration by reading the
 * SeriesDefinitions array inside the ChartModel property. The first series decides whether the
 * portlet becomes a line or a column chart and supplies the category column. All series together
 * produce the column list and the data series list. MapPortletData drives the flow: it passes the
 * series it already read to GetColumnsConfig, while GetDataSeries reads the same array again from
 * the raw properties. A missing category or an empty series list is logged as an error, and
 * mapping carries on.
 */
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Plugins.Chart;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers;

public class ColumnOrLineChartPortletMigrationMapper : PortletMigrationMapperBase<ChartConfiguration>
{
    public ColumnOrLineChartPortletMigrationMapper(IListOfValueMigrationMapper listOfValueMigrationMapper, IMigrationLogger migrationLogger, IJsonOperations jsonOperations, INcJsonConverter converter) : base(listOfValueMigrationMapper, migrationLogger, jsonOperations, converter)
    {
    }

    protected override void MapPortletData(IList<ContentExportDto> contents, Portal2.Dto.ImportExport.PortletExportDto mappedPortlet, ChartConfiguration configuration, ExportDto<Portal.Dto.ImportExport.PortletExportDto> dataToMap)
    {
        var chartModel = GetDictionary(dataToMap.Data.Properties, "ChartModel");
        var seriesDefinitions = GetDictionaryArray(chartModel, "SeriesDefinitions");

        if (seriesDefinitions.Any())
            mappedPortlet.PortletType = GetStringValue(seriesDefinitions[0], "Type", "") == "line" ? "LineChart" : "ColumnChart";

        // The category is taken from the first series only; with no series it becomes an empty
        // string, which the check below reports.
        configuration.CategoryColumn = seriesDefinitions.Any() ? GetStringValue(seriesDefinitions[0], "Category", "") : "";

        if (string.IsNullOrEmpty(configuration.CategoryColumn))
        {
            LogError("Category column is empty");
        }

        configuration.ColumnsConfiguration = GetColumnsConfig(seriesDefinitions);

        // GetDataSeries parses ChartModel again from the properties, and ToList runs its lazy
        // iterator once so the Any check below does not enumerate it a second time.
        configuration.DataSeriesConfiguration = GetDataSeries(dataToMap.Data.Properties).ToList();

        if (!configuration.DataSeriesConfiguration.Any())
        {
            LogError("No series configured");
        }
    }

    public IEnumerable<DataSerieConfiguration> GetDataSeries(IList<PortletPropertyExportDto> properties)
    {
        var chartModel = GetDictionary(properties, "ChartModel");
        var seriesDefinitions = GetDictionaryArray(chartModel, "SeriesDefinitions");
        // This is an iterator, so nothing is read until the caller enumerates it; each series
        // yields one entry, with empty strings for keys it lacks.
        foreach (var series in seriesDefinitions)
        {
            yield return new DataSerieConfiguration
            {
                Name = GetStringValue(series, "DisplayName", ""),
                FieldColumn = GetStringValue(series, "Field", ""),
                Color = GetStringValue(series, "SerieColour", "")
            };
        }
    }

    public IEnumerable<ColumnConfiguration> GetColumnsConfig(Dictionary<string, object>[] seriesDefinitions)
    {
        var columnConfigs = new List<ColumnConfiguration>();
        // Order starts at 1 and goes up by one per series, so three series get 1, 2 and 3.
        uint i = 1;
        foreach (var series in seriesDefinitions)
        {
            var column = new ColumnConfiguration
            {
                DisplayName = GetStringValue(series, "DisplayName", ""),
                Name = GetStringValue(series, "Field", ""),
                Order = i++,
                Visible = true,
            };

            columnConfigs.Add(column);
        }

        if (seriesDefinitions.Any())
        {
            // The category column is appended after all series columns and takes both names from
            // the first series' Category; Order and Visible are not set on it.
            columnConfigs.Add(new ColumnConfiguration
            {
                DisplayName = GetStringValue(seriesDefinitions[0], "Category", ""),
                Name = GetStringValue(seriesDefinitions[0], "Category", ""),
            });
        }


        // "Please execute your query" is logged on both branches, as an error when no column was
        // built and as a warning otherwise.
        if (!columnConfigs.Any())
        {
            LogError("Please execute your query");
        }
        else
        {
            LogWarning("Please execute your query");
        }

        return columnConfigs;
    }
}
