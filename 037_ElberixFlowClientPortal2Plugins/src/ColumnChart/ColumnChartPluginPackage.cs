/*
 * Column chart plugin package; it matches BarChartPluginPackage except for its configuration type
 * and code string. Reading and updating translations both go through one injected builder for the
 * configuration's data series. Each method rejects anything that is not a ColumnChartConfiguration
 * with a plain Exception.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.Chart;
using Elberix.Flow.Client.Portal2.Plugins.Common.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common.Workflows;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.ColumnChart;

public class ColumnChartPluginPackage : PluginPackageBase<ColumnChartConfiguration>
{
    private readonly IConfigurationTranslationBuilder<DataSerieConfiguration> dataSeriesConfigurationTranslationBuilder;
        
    /// <summary>
    /// The code string matches PortletType.COLUMN_CHART.
    /// </summary>
    public ColumnChartPluginPackage(IConfigurationTranslationBuilder<DataSerieConfiguration> dataSeriesConfigurationTranslationBuilder) : base("ColumnChart")
    {
        // The builder is required; a null builder fails at construction instead of on the first
        // translation call.
        this.dataSeriesConfigurationTranslationBuilder = dataSeriesConfigurationTranslationBuilder ?? throw new ArgumentNullException(nameof(dataSeriesConfigurationTranslationBuilder));
    }

    public override IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
    {
        // Null, or a BarChartConfiguration, fails this check and throws.
        if (configuration is not ColumnChartConfiguration config)
        {
            throw new Exception("Incorrect configuration");
        }

        var translations = new List<ConfigurationTranslationDto>();
        // The result is copied into a fresh list and holds only data series entries.
        translations.AddRange(dataSeriesConfigurationTranslationBuilder.Get(id, config.DataSeriesConfiguration));

        return translations;
    }

    public override void UpdateTranslationKeysInConfiguration(int id, IPluginConfiguration configuration, IEnumerable<ConfigurationTranslationDto> translationUpdates)
    {
        if (configuration is not ColumnChartConfiguration config)
        {
            throw new Exception("Incorrect configuration");
        }
            
        // The configuration's own series list is handed over, so updates are applied to that same
        // object.
        dataSeriesConfigurationTranslationBuilder.Set(id, config.DataSeriesConfiguration, translationUpdates);
    }
}
