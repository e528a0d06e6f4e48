/*
 * Bar chart plugin package that collects and updates translations for a bar chart's data series.
 * The work is handed to an injected translation builder for DataSerieConfiguration lists. Each
 * public method first checks that the configuration it gets is a BarChartConfiguration, and the
 * same id is passed through to the builder on both paths.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.DAL;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.Chart;
using Newtonsoft.Json;
using Elberix.Flow.Client.Portal2.Plugins.Common.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common.Workflows;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.BarChart;

public class BarChartPluginPackage : PluginPackageBase<BarChartConfiguration>
{
    /// <summary>
    /// Shared by both translation methods and never reassigned after construction.
    /// </summary>
    private readonly IConfigurationTranslationBuilder<DataSerieConfiguration> dataSeriesConfigurationTranslationBuilder;
        
    /// <summary>
    /// The code string passed to the base has the same text as PortletType.BAR_CHART.
    /// </summary>
    public BarChartPluginPackage(IConfigurationTranslationBuilder<DataSerieConfiguration> dataSeriesConfigurationTranslationBuilder) : base("BarChart")
    {
        this.dataSeriesConfigurationTranslationBuilder = dataSeriesConfigurationTranslationBuilder ?? throw new ArgumentNullException(nameof(dataSeriesConfigurationTranslationBuilder));
    }

    public override IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
    {
        // A null configuration also fails this pattern and throws, as does a
        // ColumnChartConfiguration, since the two types are siblings.
        if (configuration is not BarChartConfiguration config)
        {
            throw new Exception("Incorrect configuration");
        }

        var translations = new List<ConfigurationTranslationDto>();
        // Only data series contribute translations; other chart settings add nothing to the
        // returned list.
        translations.AddRange(dataSeriesConfigurationTranslationBuilder.Get(id, config.DataSeriesConfiguration));
            
        return translations;
    }

    public override void UpdateTranslationKeysInConfiguration(int id, IPluginConfiguration configuration, IEnumerable<ConfigurationTranslationDto> translationUpdates)
    {
        if (configuration is not BarChartConfiguration config)
        {
            throw new Exception("Incorrect configuration");
        }
            
        // The builder receives the configuration's own series list, so any key changes it makes
        // land in that configuration object.
        dataSeriesConfigurationTranslationBuilder.Set(id, config.DataSeriesConfiguration, translationUpdates);
    }
}
