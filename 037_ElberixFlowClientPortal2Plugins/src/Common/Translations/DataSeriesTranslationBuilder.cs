/*
 * Collects translation entries for chart data series and writes updated keys back, using the
 * "DataSeriesName" prefix and the series name as text. Get reports the stored key as previous and
 * the name-derived key as current, or the derived key twice when none is stored. Set accepts those
 * entries and applies them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Chart;

namespace Elberix.Flow.Client.Portal2.Plugins.Common.Translations
{
    public class DataSeriesTranslationBuilder<T> : IConfigurationTranslationBuilder<T>
        where T : DataSerieConfiguration
    {
        private readonly ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider;

        public DataSeriesTranslationBuilder(ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider)
        {
            this.translationKeyUniqueIdentifierProvider = translationKeyUniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(translationKeyUniqueIdentifierProvider));
        }

        public IEnumerable<ConfigurationTranslationDto> Get(int id, IEnumerable<T> collection)
        {
            // Filled eagerly and returned whole, so the entries reflect the series as they were at
            // the call, even if Set runs later.
            var translations = new List<ConfigurationTranslationDto>();
            foreach (var dataserie in collection)
            {
                if (string.IsNullOrEmpty(dataserie.TranslationKey))
                {
                    var key = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "DataSeriesName", dataserie.Name);
                    translations.Add(new ConfigurationTranslationDto(key, key, dataserie.Name));
                }
                else
                {
                    // For example, stored "portlet3DataSeriesNameSales" with name "Net Sales"
                    // gives current "portlet3DataSeriesNameNetSales", so a rename shows up as a
                    // key change.
                    translations.Add(new ConfigurationTranslationDto(
                        dataserie.TranslationKey,
                        translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "DataSeriesName", dataserie.Name),
                        dataserie.Name));
                }
            }

            return translations;
        }

        /// <summary>
        /// Missing keys are generated from the name. Stored keys are replaced by their match in
        /// changes; First throws when none matches, and series sharing a key take the first match.
        /// </summary>
        public void Set(int id, IEnumerable<T> collection, IEnumerable<ConfigurationTranslationDto> changes)
        {
            // Copied once so changes is enumerated a single time, however many series are looked
            // up.
            var changesList = changes.ToList();

            foreach (var dataserie in collection)
            {
                if (string.IsNullOrEmpty(dataserie.TranslationKey))
                {
                    // Uses the same formula as Get, so the key matches the one Get reported for
                    // this series.
                    dataserie.TranslationKey = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "DataSeriesName", dataserie.Name);
                }
                else
                {
                    dataserie.TranslationKey = changesList.First(x => x.PreviousTranslationKey == dataserie.TranslationKey).CurrentTranslationKey;
                }
            }
        }
    }
}
