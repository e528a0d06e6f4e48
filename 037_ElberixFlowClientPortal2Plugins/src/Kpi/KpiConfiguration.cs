/*
 * Configures a KPI tile: a value, a unit and a description, each with a font size, a list of color
 * rules and a default color, plus two bottom-corner widgets and an initial-load flag.
 * KpiWidgetConfiguration describes one corner widget with its own type, size, colour, colour
 * rules, trend and data field. KpiPluginPackage passes the name "Kpi" to PluginPackageBase and
 * overrides nothing.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.Common.Tooltip;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using static System.Guid;
using static System.String;

namespace Elberix.Flow.Client.Portal2.Plugins.Kpi
{
    public class KpiConfiguration : StandardDataSourceConfiguration
    {
        public string Value { get; set; }
        public string Unit { get; set; }
        public string Description { get; set; }

        public string ValueFontSize { get; set; }
        public string UnitFontSize { get; set; }
        public string DescriptionFontSize { get; set; }

        public List<ColorRule> BackgrounColorRules { get; set; }
        public List<ColorRule> TextColorRules { get; set; }
        public List<ColorRule> UnitColorRules { get; set; }
        public List<ColorRule> DescriptionColorRules { get; set; }

        public string DefaultBackgroundColor { get; set; }
        public string DefaultTextColor { get; set; }
        public string DefaultDescriptionColor { get; set; }
        public string DefaultUnitColor { get; set; }
        public bool InitializeLoad { get; set; }

        // Widget bottom left
        public KpiWidgetConfiguration BottomLeftWidget { get; set; }

        // Widget bottom right
        public KpiWidgetConfiguration BottomRightWidget { get; set; }

        /// <summary>
        /// Font sizes and text colors come from KpiWidgetDefaults. The background default is empty,
        /// while the description, text and unit all start with the same text colour. Both corner
        /// widgets are created so neither is null, and InitializeLoad starts true.
        /// </summary>
        public KpiConfiguration()
        {
            ValueFontSize = KpiWidgetDefaults.FontSizes.Value;
            UnitFontSize = KpiWidgetDefaults.FontSizes.Unit;
            DescriptionFontSize = KpiWidgetDefaults.FontSizes.Description;

            BackgrounColorRules = new List<ColorRule>();
            TextColorRules = new List<ColorRule>();
            UnitColorRules = new List<ColorRule>();
            DescriptionColorRules = new List<ColorRule>();

            UnitColorRules = new List<ColorRule>();


            DefaultBackgroundColor = string.Empty;

            DefaultDescriptionColor = KpiWidgetDefaults.Colour.TextPortal2;
            DefaultTextColor = KpiWidgetDefaults.Colour.TextPortal2;
            DefaultUnitColor = KpiWidgetDefaults.Colour.TextPortal2;

            BottomRightWidget = new KpiWidgetConfiguration();
            BottomLeftWidget = new KpiWidgetConfiguration();
            InitializeLoad = true;
        }
    }
    public class KpiWidgetConfiguration
    {
        public string Type { get; set; }
        public string Size { get; set; }
        public string Colour { get; set; }
        public List<ColorRule> ColourRules { get; set; }
        public string Trend { get; set; }
        public string DataFieldValue { get; set; }
        /// <summary>
        /// A new widget has an empty Type, the trend font size and the standard text colour, with
        /// Trend and DataFieldValue left null.
        /// </summary>
        public KpiWidgetConfiguration()
        {
            Type = string.Empty;
            Size = KpiWidgetDefaults.FontSizes.Trend;
            Colour = KpiWidgetDefaults.Colour.TextPortal2;
            ColourRules = new List<ColorRule>();
            Trend = null;
            DataFieldValue = null;
        }
    }

    /// <summary>
    /// With no overrides, workflow collection, remapping and translations for KPI tiles come only
    /// from the base implementation.
    /// </summary>
    public class KpiPluginPackage : PluginPackageBase<KpiConfiguration>
    {
        public KpiPluginPackage() : base("Kpi")
        {
        }
    }
}
