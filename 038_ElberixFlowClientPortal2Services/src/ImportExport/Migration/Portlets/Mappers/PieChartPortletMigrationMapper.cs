/*
 * Converts an exported pie chart portlet into a PieChartConfiguration. It reads the
 * SeriesDefinitions array from the ChartModel property and uses only its first entry. Category,
 * Field and DisplayName become the name, value and description columns, and the same three fields,
 * when non-empty, become the column list. Extra series definitions are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.PieChart;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers
{
    public class PieChartPortletMigrationMapper : PortletMigrationMapperBase<PieChartConfiguration>
    {
        public PieChartPortletMigrationMapper(IListOfValueMigrationMapper listOfValueMigrationMapper, IMigrationLogger migrationLogger, IJsonOperations jsonOperations, INcJsonConverter converter)
            : base(listOfValueMigrationMapper, migrationLogger, jsonOperations, converter)
        {
        }

        protected override void MapPortletData(IList<ContentExportDto> contents, Elberix.Flow.Client.Portal2.Dto.ImportExport.PortletExportDto mappedPortlet, PieChartConfiguration configuration,
            ExportDto<PortletExportDto> dataToMap)
        {
            mappedPortlet.PortletType = "PieChart";
            // Unlike the KPI mapper, this method does not serialise the configuration onto the
            // mapped portlet.
            var chartProperty = GetDictionary(dataToMap.Data.Properties, "ChartModel");
            var seriesDefinitions = GetDictionaryArray(chartProperty, "SeriesDefinitions");
            // With no series definitions the three columns keep their existing values, and
            // GetColumns below returns an empty list.
            if (seriesDefinitions.Any())
            {
                // Only the first series definition is read; any later ones are dropped.
                configuration.NameColumn = GetStringValue(seriesDefinitions[0], "Category", "");
                configuration.ValueColumn = GetStringValue(seriesDefinitions[0], "Field", "");
                configuration.DescriptionColumn = GetStringValue(seriesDefinitions[0], "DisplayName", "");
            }
            // This runs even when the array is empty, because GetColumns handles that case itself.
            configuration.ColumnsConfiguration = GetColumns(seriesDefinitions);
        }

        /// <summary>
        /// Returns up to three columns from the first series definition, in the order Category,
        /// Field, DisplayName, with each name also used as the display name. For example, Category
        /// "Region", Field "Amount" and an empty DisplayName give two columns, Region and Amount.
        /// </summary>
        public List<ColumnConfiguration> GetColumns(Dictionary<string, object>[] seriesDefinitions)
        {
            var columns = new List<ColumnConfiguration>();
            // A null or empty array returns an empty list rather than indexing element zero.
            if (seriesDefinitions == null || seriesDefinitions.Length == 0)
            {
                return columns;
            }
            if (!String.IsNullOrEmpty(GetStringValue(seriesDefinitions[0], "Category", "")))
            {
                columns.Add(new ColumnConfiguration
                {
                    DisplayName = GetStringValue(seriesDefinitions[0], "Category", ""),
                    Name = GetStringValue(seriesDefinitions[0], "Category", "")
                });
            }
            if (!String.IsNullOrEmpty(GetStringValue(seriesDefinitions[0], "Field", "")))
            {
                columns.Add(new ColumnConfiguration
                {
                    DisplayName = GetStringValue(seriesDefinitions[0], "Field", ""),
                    Name = GetStringValue(seriesDefinitions[0], "Field", "")
                });
            }
            // The DisplayName value itself becomes a column name, so a caption that matches no
            // field still produces a column.
            if (!String.IsNullOrEmpty(GetStringValue(seriesDefinitions[0], "DisplayName", "")))
            {
                columns.Add(new ColumnConfiguration
                {
                    DisplayName = GetStringValue(seriesDefinitions[0], "DisplayName", ""),
                    Name = GetStringValue(seriesDefinitions[0], "DisplayName", "")
                });
            }

            return columns;
        }
    }
}
