/*
 * Chooses a migration mapper for an exported portlet by its PortletType and hands it the portlet
 * to map. Most types map straight to one mapper class. Chart2 and DataVisualizerCard look inside
 * the portlet properties to choose between two mappers, and any other type gets
 * NotSupportedPortletMigrationMapper. Each call builds a fresh mapper with the same four
 * dependencies, so no mapper state is shared between portlets.
 */
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets;

public class PortletMigrationMapperFactory : IPortletMigrationMapperFactory
{
    private readonly IListOfValueMigrationMapper listOfValueMigrationMapper;
    private readonly IMigrationLogger migrationLoger;
    private readonly IJsonOperations jsonOperations;
    private readonly INcJsonConverter converter;

    public PortletMigrationMapperFactory(
        IListOfValueMigrationMapper listOfValueMigrationMapper,
        IMigrationLogger migrationLoger,
        IJsonOperations jsonOperations,
        INcJsonConverter converter)
    {
        // Dependencies are checked once here because every mapper created below receives them
        // unchanged.
        this.listOfValueMigrationMapper = listOfValueMigrationMapper ?? throw new ArgumentNullException(nameof(listOfValueMigrationMapper));
        this.migrationLoger = migrationLoger ?? throw new ArgumentNullException(nameof(migrationLoger));
        this.jsonOperations = jsonOperations ?? throw new ArgumentNullException(nameof(jsonOperations));
        this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
    }

    public IPortletMigrationMapper GetPortletMapper(ExportDto<PortletExportDto> exportDto)
    {
        IPortletMigrationMapper result;

        // String switch matching is exact and case-sensitive, so a type such as "table" falls
        // through to the default mapper.
        switch (exportDto.Data.PortletType)
        {
            case "Table":
                result = new TablePortletMigrationMapper(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter);
                break;
            case "RecordView":
            {
                result = new RecordViewPortletMigrationMapper(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter);
                break;
            }
            case "Filter":
            {
                result = new FilterPortletMigrationMapper(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter);
                break;
            }
            case "Text":
                result = new TextPortletMigrationMapper(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter);
                break;
            case "Kanban":
                result = new KanbanPortletMigrationMapper(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter);
                break;
            case "Chart2":
                // The chart kind comes from the first series definition's Type. With no series,
                // the initial "column" stands; only "pie" selects the pie mapper, so "line" or any
                // other type goes to the column-or-line mapper.
                var chartModel = jsonOperations.GetDictionary(exportDto.Data.Properties, "ChartModel");
                var seriesDefinitions = jsonOperations.GetDictionaryArray(chartModel, "SeriesDefinitions");

                var maybeFirstSeries = "column";
                if(seriesDefinitions.Any())
                {
                    maybeFirstSeries = jsonOperations.GetStringValue(seriesDefinitions[0], "Type");
                }

                if (maybeFirstSeries == "pie")
                {
                    result = new PieChartPortletMigrationMapper(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter);
                } else
                {
                     result = new ColumnOrLineChartPortletMigrationMapper(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter);
                }              
                break;
            case "GenericTree":
                result = new GenericTreePortletMigrationMapper(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter);
                break;
            case "DataVisualizerCard":
                // An OutputMode of "process" or "default" selects the KPI mapper; any other value
                // selects the speedometer mapper.
                var outputMode = jsonOperations.GetStringValue(exportDto.Data.Properties, "OutputMode");
                if (outputMode == "process" || outputMode == "default")
                {
                    result = new KpiPortletMigrationMapper(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter);
                }
                else
                {
                    result = new SpeedometerPortletMigrationMapper(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter);
                }
                break;
            case "Html":
                result = new HtmlPortletMigrationMapper(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter);
                break;
            case "GenericDocumentViewer":
                result = new GenericDocumentViewerPortletMigrationMapper(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter);
                break;
            case "Inbox":
                result = new InboxPortletMigrationMapper(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter);
                break;
            // Unknown types still get a mapper, so callers never receive null from this switch.
            default:
                result = new NotSupportedPortletMigrationMapper(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter);
                break;
        }
        // Set after construction, replacing the mapper's initial empty input, so that Map reads
        // this portlet.
        result.PortletToMap = exportDto;
        return result;
    }
}
