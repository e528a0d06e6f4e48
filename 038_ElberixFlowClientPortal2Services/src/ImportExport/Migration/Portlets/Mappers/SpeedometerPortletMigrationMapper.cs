/*
 * Turns an exported speedometer portlet into a SpeedometerConfiguration. MapPortletData sets the
 * portlet type and copies the KPI value, unit, description and range from the exported property
 * list. It then derives a data-source column list from those same properties and builds background
 * and text color rules from two separate color properties. Finally it serializes the configuration
 * onto the mapped portlet. Empty inputs are reported through LogError and LogWarning calls without
 * returning early.
 */
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.Speedometer;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;
using PluginConfiguration = Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using PortletExportDto = Elberix.Flow.Client.Portal2.Dto.ImportExport.PortletExportDto;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers
{
    public class SpeedometerPortletMigrationMapper : PortletMigrationMapperBase<SpeedometerConfiguration>
    {
        /// <summary>
        /// Fallback "100", used both for Max when SpeedometerMax is empty and for the last column
        /// that GetColumns always adds.
        /// </summary>
        private readonly string defaultMaxValue = 100.ToString();

        public SpeedometerPortletMigrationMapper(IListOfValueMigrationMapper listOfValueMigrationMapper,
            IMigrationLogger migrationLogger, IJsonOperations jsonOperations, INcJsonConverter converter) :
            base(listOfValueMigrationMapper, migrationLogger, jsonOperations, converter)
        {
        }

        /// <summary>
        /// GetColumns and the color-rule builders read dataToMap.Data.Properties directly rather
        /// than the configuration, so their order relative to MapBasicKpiProperties does not
        /// matter.
        /// </summary>
        protected override void MapPortletData(IList<ContentExportDto> contents, PortletExportDto mappedPortlet,
            SpeedometerConfiguration configuration,
            ExportDto<Elberix.Flow.Client.Portal.Dto.ImportExport.PortletExportDto> dataToMap)
        {
            mappedPortlet.PortletType = "Speedometer";
            MapBasicKpiProperties(dataToMap, configuration);
            configuration.ColumnsConfiguration = GetColumns(dataToMap.Data.Properties);

            configuration.BackgrounColorRules = GetBackgroundColorRules(dataToMap.Data.Properties);
            configuration.TextColorRules = GetTextColorRules(dataToMap.Data.Properties);
            // A fresh default color configuration; nothing from the export is carried into it.
            configuration.SpeedometerColor = new SpeedometerColorConfiguration();
            // Serialization must stay last because the result captures the configuration as it is
            // now, so a field set after this line would not reach mappedPortlet.
            mappedPortlet.Configuration = converter.SerializeObject(configuration);
        }

        private void MapBasicKpiProperties(
            ExportDto<Elberix.Flow.Client.Portal.Dto.ImportExport.PortletExportDto> dataToMap,
            SpeedometerConfiguration config)
        {
            // Each read passes an empty default, so a missing property and an empty one look the
            // same to the checks below.
            config.Value = GetStringValue(dataToMap.Data.Properties, "MainData", "");
            config.Unit = GetStringValue(dataToMap.Data.Properties, "Unit", "");
            config.Description = GetStringValue(dataToMap.Data.Properties, "Description", "");
            config.Max = GetStringValue(dataToMap.Data.Properties, "SpeedometerMax", "");
            config.Min = GetStringValue(dataToMap.Data.Properties, "SpeedometerMin", "");
            // Only Max gets a fallback, and Min stays empty when SpeedometerMin is absent.
            // Example: SpeedometerMax missing and SpeedometerMin "10" gives Max "100" and Min
            // "10".
            if (string.IsNullOrEmpty(config.Max)) config.Max = defaultMaxValue;
            // An empty value is reported as an error, but the other fields have already been set.
            if (string.IsNullOrEmpty(config.Value)) LogError("You have to select value");
        }


        /// <summary>
        /// Reads the "colours" array inside the "ColorBackground" property and creates one
        /// ColorRule per element. Field comes from FirstValue, Value from SecondValue, Color from
        /// Colour, and the operator from MapOperator. An empty array yields an empty list and no
        /// warnings.
        /// </summary>
        private List<ColorRule> GetBackgroundColorRules(IList<PortletPropertyExportDto> properties)
        {
            var rules = new List<ColorRule>();
            var colorBackgroundProperty = GetDictionary(properties, "ColorBackground");
            var array = GetDictionaryArray(colorBackgroundProperty, "colours");
            foreach (var element in array)
            {
                var rule = new ColorRule
                {
                    Color = GetStringValue(element, "Colour", ""),
                    Value = GetStringValue(element, "SecondValue", ""),
                    Field = GetStringValue(element, "FirstValue", ""),
                    Operator = MapOperator(element)
                };
                rules.Add(rule);
            }

            // Each check warns once for the whole list, however many rules are incomplete, and
            // incomplete rules are kept rather than dropped.
            if (rules.Any(x => string.IsNullOrEmpty(x.Field))) LogWarning("Background color rules contain empty Fields");

            if (rules.Any(x => string.IsNullOrEmpty(x.Value))) LogWarning("Background color rules contain empty Values");
            return rules;
        }

        /// <summary>
        /// Same mapping as GetBackgroundColorRules, but read from the "ColorText" property and with
        /// text-specific warnings.
        /// </summary>
        private List<ColorRule> GetTextColorRules(IList<PortletPropertyExportDto> properties)
        {
            var rules = new List<ColorRule>();
            var colorTextProperty = GetDictionary(properties, "ColorText");
            var array = GetDictionaryArray(colorTextProperty, "colours");
            foreach (var element in array)
            {
                var rule = new ColorRule
                {
                    Color = GetStringValue(element, "Colour", ""),
                    Value = GetStringValue(element, "SecondValue", ""),
                    Field = GetStringValue(element, "FirstValue", ""),
                    Operator = MapOperator(element)
                };
                rules.Add(rule);
            }

            if (rules.Any(x => string.IsNullOrEmpty(x.Field))) LogWarning("Text color rules contain empty Fields");

            if (rules.Any(x => string.IsNullOrEmpty(x.Value))) LogWarning("Text color rules contain empty Values");
            return rules;
        }

        /// <summary>
        /// Builds columns in a fixed order: MainData, Description, Unit, SpeedometerMin,
        /// SpeedometerMax. Each property's value becomes both Name and DisplayName, and empty
        /// values are skipped. Example: MainData "Speed" with every other property empty gives two
        /// columns, "Speed" and "100".
        /// </summary>
        private List<PluginConfiguration.DataSource.ColumnConfiguration> GetColumns(
            IList<PortletPropertyExportDto> properties)
        {
            var column = new List<PluginConfiguration.DataSource.ColumnConfiguration>();
            if (!string.IsNullOrEmpty(GetStringValue(properties, "MainData", "")))
                column.Add(new PluginConfiguration.DataSource.ColumnConfiguration
                {
                    DisplayName = GetStringValue(properties, "MainData", ""),
                    Name = GetStringValue(properties, "MainData", "")
                });
            if (!string.IsNullOrEmpty(GetStringValue(properties, "Description", "")))
                column.Add(new PluginConfiguration.DataSource.ColumnConfiguration
                {
                    DisplayName = GetStringValue(properties, "Description", ""),
                    Name = GetStringValue(properties, "Description", "")
                });
            if (!string.IsNullOrEmpty(GetStringValue(properties, "Unit", "")))
                column.Add(new PluginConfiguration.DataSource.ColumnConfiguration
                {
                    DisplayName = GetStringValue(properties, "Unit", ""),
                    Name = GetStringValue(properties, "Unit", "")
                });
            if (!string.IsNullOrEmpty(GetStringValue(properties, "SpeedometerMin", "")))
                column.Add(new PluginConfiguration.DataSource.ColumnConfiguration
                {
                    DisplayName = GetStringValue(properties, "SpeedometerMin", ""),
                    Name = GetStringValue(properties, "SpeedometerMin", "")
                });
            // The max slot always adds a column, falling back to defaultMaxValue, so the returned
            // list is never empty.
            if (!string.IsNullOrEmpty(GetStringValue(properties, "SpeedometerMax", "")))
                column.Add(new PluginConfiguration.DataSource.ColumnConfiguration
                {
                    DisplayName = GetStringValue(properties, "SpeedometerMax", ""),
                    Name = GetStringValue(properties, "SpeedometerMax", "")
                });
            else
                column.Add(new PluginConfiguration.DataSource.ColumnConfiguration
                {
                    DisplayName = defaultMaxValue,
                    Name = defaultMaxValue
                });
            return column;
        }
    }
}
