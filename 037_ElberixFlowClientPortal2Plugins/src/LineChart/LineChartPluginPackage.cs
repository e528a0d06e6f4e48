/*
 * Registers the line chart plugin type and sends the translatable texts of its data series through
 * an injected builder. Both translation overrides cast the configuration to LineChartConfiguration
 * and throw on any other type. They then pass the id and the DataSeriesConfiguration to the
 * builder. GetTranslations collects what the builder's Get returns, and
 * UpdateTranslationKeysInConfiguration hands the updates to its Set.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.LineChart
{
    using Elberix.Flow.Client.Portal2.Plugins.Chart;
    using Elberix.Flow.Client.Portal2.Dto;
    using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
    using System;
    using System.Collections.Generic;
    using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
    using Elberix.Flow.Client.Portal2.Dto.Translations;
    using Elberix.Flow.Client.Portal2.Plugins.Common.Translations;

    public class LineChartPluginPackage : PluginPackageBase<LineChartConfiguration>
    {
        private readonly IConfigurationTranslationBuilder<DataSerieConfiguration> dataSeriesConfigurationTranslationBuilder;

        public LineChartPluginPackage(
            IConfigurationTranslationBuilder<DataSerieConfiguration> dataSeriesConfigurationTranslationBuilder)
            : base(PluginTypeDto.LineChart)
        {
            // A null builder fails here at construction rather than at the first translation call.
            this.dataSeriesConfigurationTranslationBuilder = dataSeriesConfigurationTranslationBuilder ?? throw new ArgumentNullException(nameof(dataSeriesConfigurationTranslationBuilder));
        }

        /// <inheritdoc />
        public override IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
        {
            if (!(configuration is LineChartConfiguration typedConfiguration))
            {
                // A plain Exception, not an ArgumentException, so a caller catching by type must
                // catch Exception itself.
                throw new Exception("Incorrect configuration");
            }

            // AddRange enumerates the builder's result at once, so a lazy sequence from Get is
            // resolved before the list is returned.
            var translations = new List<ConfigurationTranslationDto>();

            translations.AddRange(dataSeriesConfigurationTranslationBuilder.Get(id, typedConfiguration.DataSeriesConfiguration));

            return translations;
        }

        /// <inheritdoc />
        public override void UpdateTranslationKeysInConfiguration(int id, IPluginConfiguration configuration, IEnumerable<ConfigurationTranslationDto> translationUpdates)
        {
            if (!(configuration is LineChartConfiguration typedConfiguration))
            {
                throw new Exception("Incorrect configuration");
            }

            dataSeriesConfigurationTranslationBuilder.Set(id, typedConfiguration.DataSeriesConfiguration, translationUpdates);
        }
    }
}
