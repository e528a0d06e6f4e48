/*
 * Converts an exported KPI portlet's property list into a KpiConfiguration and serialises it onto
 * the mapped portlet. MapPortletData drives the work. It first fills the value, unit, description,
 * default colours and the two bottom widgets through MapBasicKpiProperties, then derives columns
 * and background and text colour rules from the same properties. The widget colour-rule step
 * depends on that order, because it tests the Trend and DataFieldValue set in the first step. A
 * missing value or unit, and colour rules with empty fields or values, are logged but do not stop
 * the mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.Kpi;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;
using Elberix.Flow.Client.Portal2.Plugins;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers
{
    /// <summary>
    /// Mapper for KPI portlets, typed on KpiConfiguration; the property readers, loggers and
    /// converter it calls come from the base class.
    /// </summary>
    public class KpiPortletMigrationMapper : PortletMigrationMapperBase<KpiConfiguration>
    {
        public KpiPortletMigrationMapper(IListOfValueMigrationMapper listOfValueMigrationMapper, IMigrationLogger migrationLogger, IJsonOperations jsonOperations, INcJsonConverter converter)
            : base(listOfValueMigrationMapper, migrationLogger, jsonOperations, converter)
        {
        }

        protected override void MapPortletData(IList<ContentExportDto> contents, Elberix.Flow.Client.Portal2.Dto.ImportExport.PortletExportDto mappedPortlet, KpiConfiguration configuration,
            ExportDto<PortletExportDto> dataToMap)
        {
            // The type string is fixed here, whatever type the exported portlet carried.
            mappedPortlet.PortletType = "Kpi";
            MapBasicKpiProperties(dataToMap, configuration);
            mappedPortlet.HeaderTextColor = GetHeaderTextColor(dataToMap.Data.Properties);
            // Header visibility is forced to auto-hide for every migrated KPI, not read from the
            // export.
            configuration.HeaderVisibility = HeaderVisibility.AUTO_HIDE;
            configuration.ColumnsConfiguration = GetColumns(dataToMap.Data.Properties);
            configuration.BackgrounColorRules = GetBackgroundColorRules(dataToMap.Data.Properties);
            var textOperator = GetTextColorRules(dataToMap.Data.Properties);
            // When no text colour rules exist, the description, unit and text rule properties keep
            // whatever the configuration already held.
            if (textOperator.Count > 0)
            {
                // The chained assignment stores one list instance in all three properties, and
                // possibly in both widgets below, so changing one later changes them all.
                configuration.DescriptionColorRules = configuration.UnitColorRules = configuration.TextColorRules = textOperator;
                // A widget gets the text rules only if MapBasicKpiProperties gave it content, so a
                // widget with an empty Trend stays without rules.
                if (!String.IsNullOrEmpty(configuration.BottomLeftWidget.Trend))
                {
                    configuration.BottomLeftWidget.ColourRules = textOperator;
                }
                if (!String.IsNullOrEmpty(configuration.BottomRightWidget.DataFieldValue))
                {
                    configuration.BottomRightWidget.ColourRules = textOperator;
                }
            }
            // Serialisation is the last step; any change to the configuration made after this line
            // is not reflected in the portlet.
            mappedPortlet.Configuration = converter.SerializeObject(configuration);
        }

        private void MapBasicKpiProperties(ExportDto<PortletExportDto> dataToMap, KpiConfiguration config)
        {
            config.InitializeLoad = true;
            // Each read passes an empty-string default, so the emptiness checks below cover absent
            // properties as well.
            config.Value = GetStringValue(dataToMap.Data.Properties, "MainData", "");
            config.Unit = GetStringValue(dataToMap.Data.Properties, "Unit", "");
            config.Description = GetStringValue(dataToMap.Data.Properties, "Description", "");
            // GetDefaultColors always writes both keys, so the indexers below cannot miss.
            var defaultColors = GetDefaultColors(dataToMap.Data.Properties);
            config.DefaultBackgroundColor = defaultColors["DefaultBackgroundColor"];
            config.BottomLeftWidget.Trend = GetStringValue(dataToMap.Data.Properties, "Trend", "");
            // The bottom-left widget becomes a trend widget only when a Trend field is named;
            // otherwise its type, size and colour are left untouched.
            if (!String.IsNullOrEmpty(config.BottomLeftWidget.Trend))
            {
                config.BottomLeftWidget.Type = KpiWidgetDefaults.Type.TREND;
                config.BottomLeftWidget.Size = KpiWidgetDefaults.FontSizes.Trend;
                config.BottomLeftWidget.Colour = defaultColors["DefaultTextColor"];
            }
            // The Priority field feeds the bottom-right data-field widget, configured under the
            // same non-empty rule as the trend widget.
            config.BottomRightWidget.DataFieldValue = GetStringValue(dataToMap.Data.Properties, "Priority", "");
            if (!string.IsNullOrEmpty(config.BottomRightWidget.DataFieldValue))
            {
                config.BottomRightWidget.Type = KpiWidgetDefaults.Type.DATA_FIELD;
                config.BottomRightWidget.Size = KpiWidgetDefaults.FontSizes.BottomDataField;
                config.BottomRightWidget.Colour = defaultColors["DefaultTextColor"];
            }

            // Text, description and unit all share the one migrated text colour.
            config.DefaultTextColor = defaultColors["DefaultTextColor"];
            config.DefaultDescriptionColor = defaultColors["DefaultTextColor"];
            config.DefaultUnitColor = defaultColors["DefaultTextColor"];
            // An empty value is logged as an error, yet the configuration is still built and
            // returned to the caller.
            if (string.IsNullOrEmpty(config.Value))
            {
                LogError("You have to select value");
            }
            if (String.IsNullOrEmpty(config.Unit))
            {
                LogWarning("Unit is not set");
            }

        }
        /// <summary>
        /// Builds one rule per entry in the "colours" array of the ColorBackground property, taking
        /// FirstValue as the field, SecondValue as the comparison value and the operator from
        /// MapOperator. An empty array gives an empty list.
        /// </summary>
        private List<ColorRule> GetBackgroundColorRules(IList<PortletPropertyExportDto> properties)
        {
            var result = new List<ColorRule>();
            var colorPropertyValue = GetDictionary(properties, "ColorBackground");
            var coloursDictionaryArray = GetDictionaryArray(colorPropertyValue, "colours");
            foreach (var c in coloursDictionaryArray)
            {
                var colorRule = new ColorRule
                {
                    Color = GetStringValue(c, "Colour", ""),
                    Value = GetStringValue(c, "SecondValue", ""),
                    Field = GetStringValue(c, "FirstValue", ""),
                    Operator = MapOperator(c)
                };
                result.Add(colorRule);
            }
            // Rules with empty parts are kept; the warnings only report them.
            if (result.Any(x => string.IsNullOrEmpty(x.Field)))
            {
                LogWarning("Background color rules contain empty Fields");
            }
            if (result.Any(x => string.IsNullOrEmpty(x.Value)))
            {
                LogWarning("Background color rules contain empty Values");
            }
            return result;
        }

        /// <summary>
        /// Same mapping as the background rules, but read from the ColorText property. The result
        /// is shared by the text, unit, description and widget rules.
        /// </summary>
        private List<ColorRule> GetTextColorRules(IList<PortletPropertyExportDto> properties)
        {
            var operators = new List<ColorRule>();
            var colorPropertyValue = GetDictionary(properties, "ColorText");
            var coloursDictionaryArray = GetDictionaryArray(colorPropertyValue, "colours");

            foreach (var c in coloursDictionaryArray)
            {
                var colorRule = new ColorRule
                {
                    Color = GetStringValue(c, "Colour", ""),
                    Value = GetStringValue(c, "SecondValue", ""),
                    Field = GetStringValue(c, "FirstValue", ""),
                    Operator = MapOperator(c)
                };
                operators.Add(colorRule);
            }

            if (operators.Any(x => string.IsNullOrEmpty(x.Field)))
            {
                LogWarning("Text color rules contain empty Fields");
            }
            if (operators.Any(x => string.IsNullOrEmpty(x.Value)))
            {
                LogWarning("Text color rules contain empty Values");
            }

            return operators;
        }
        /// <summary>
        /// Reads the "defaultColor" entry of the background and text colour properties and returns
        /// them under fixed keys.
        /// </summary>
        private Dictionary<string, string> GetDefaultColors(IList<PortletPropertyExportDto> properties)
        {
            var defaultColors = new Dictionary<string, string>();
            var backroundProperty = GetDictionary(properties, "ColorBackground");
            var textProperty = GetDictionary(properties, "ColorText");
            var backgroundColor = GetStringValue(backroundProperty, "defaultColor", "");
            // Only an exact match with the Portal1 background default is swapped for the Portal2
            // default; any other colour, including an empty one, passes through unchanged.
            backgroundColor = backgroundColor == KpiWidgetDefaults.Colour.BackgroundPortal1 ? KpiWidgetDefaults.Colour.BackgroundPortal2 : backgroundColor;
            defaultColors["DefaultBackgroundColor"] = backgroundColor;
            var textColor = GetStringValue(textProperty, "defaultColor", "");
            // The same swap applies to the text colour, using the text defaults.
            textColor = textColor == KpiWidgetDefaults.Colour.TextPortal1 ? KpiWidgetDefaults.Colour.TextPortal2 : textColor;
            defaultColors["DefaultTextColor"] = textColor;

            return defaultColors;
        }
        private string GetHeaderTextColor(IList<PortletPropertyExportDto> properties)
        {
            return GetStringValue(properties, "HeaderTextColor", "");
        }
        /// <summary>
        /// Adds one column per non-empty field among MainData, Description, Unit, Trend and
        /// Priority, in that order, with the name repeated as the display name. For example,
        /// MainData "Total", Unit empty and Priority "Prio" give two columns, Total then Prio.
        /// </summary>
        private List<ColumnConfiguration> GetColumns(IList<PortletPropertyExportDto> properties)
        {
            var columns = new List<ColumnConfiguration>();
            // Repeated field names are not merged, so the same field named twice yields two
            // columns.
            if (!String.IsNullOrEmpty(GetStringValue(properties, "MainData", "")))
            {
                columns.Add(new ColumnConfiguration
                {
                    DisplayName = GetStringValue(properties, "MainData", ""),
                    Name = GetStringValue(properties, "MainData", "")
                });
            }
            if (!String.IsNullOrEmpty(GetStringValue(properties, "Description", "")))
            {
                columns.Add(new ColumnConfiguration
                {
                    DisplayName = GetStringValue(properties, "Description", ""),
                    Name = GetStringValue(properties, "Description", "")
                });
            }
            if (!String.IsNullOrEmpty(GetStringValue(properties, "Unit", "")))
            {
                columns.Add(new ColumnConfiguration
                {
                    DisplayName = GetStringValue(properties, "Unit", ""),
                    Name = GetStringValue(properties, "Unit", "")
                });
            }
            if (!String.IsNullOrEmpty(GetStringValue(properties, "Trend", "")))
            {
                columns.Add(new ColumnConfiguration
                {
                    DisplayName = GetStringValue(properties, "Trend", ""),
                    Name = GetStringValue(properties, "Trend", "")
                });
            }
            if (!String.IsNullOrEmpty(GetStringValue(properties, "Priority", "")))
            {
                columns.Add(new ColumnConfiguration
                {
                    DisplayName = GetStringValue(properties, "Priority", ""),
                    Name = GetStringValue(properties, "Priority", "")
                });
            }
            return columns;
        }
    }
}
