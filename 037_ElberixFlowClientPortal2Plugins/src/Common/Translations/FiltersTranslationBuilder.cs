/*
 * Collects translation entries for every filter in every group and writes updated keys back into
 * the filters, using the "Name" prefix. Keys depend only on the portlet id and filter name, never
 * on the group, so same-named filters in two groups derive the same key. Get builds its list
 * eagerly, and Set consumes entries shaped as Get returns them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Filter;

namespace Elberix.Flow.Client.Portal2.Plugins.Common.Translations
{
    public class FiltersTranslationBuilder<T> : IConfigurationTranslationBuilder<T>
        where T : FilterGroup
    {
        private readonly ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider;

        public FiltersTranslationBuilder(ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider)
        {
            this.translationKeyUniqueIdentifierProvider = translationKeyUniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(translationKeyUniqueIdentifierProvider));
        }

        public IEnumerable<ConfigurationTranslationDto> Get(int id, IEnumerable<T> collection)
        {
            var translations = new List<ConfigurationTranslationDto>();

            foreach (var group in collection)
            {
                // Each group's Filters must be non-null, as it is iterated directly.
                foreach (var filter in @group.Filters)
                {
                    if (string.IsNullOrEmpty(filter.TranslationKey))
                    {
                        // The filter name serves as the text to translate.
                        var key = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "Name", filter.Name);
                        translations.Add(new ConfigurationTranslationDto(key, key, filter.Name));
                    }
                    else
                    {
                        // For example, stored "portlet2NameStatus" with name "Order Status" gives
                        // current "portlet2NameOrderStatus".
                        translations.Add(new ConfigurationTranslationDto(
                            filter.TranslationKey,
                            translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "Name", filter.Name),
                            filter.Name));
                    }
                }
            }

            return translations;
        }

        /// <summary>
        /// Each stored filter key must match a PreviousTranslationKey in changes. Filters with the
        /// same stored key take the first match.
        /// </summary>
        public void Set(int id, IEnumerable<T> collection, IEnumerable<ConfigurationTranslationDto> changes)
        {
            // Copied once so changes is enumerated a single time across all filters.
            var changesList = changes.ToList();

            foreach (var group in collection)
            {
                foreach (var filter in @group.Filters)
                {
                    if (string.IsNullOrEmpty(filter.TranslationKey))
                    {
                        // A filter without a key gets the same derived key Get reported for it, so
                        // no lookup in changes is needed.
                        filter.TranslationKey = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "Name", filter.Name);
                    }
                    else
                    {
                        filter.TranslationKey = changesList.First(x => x.PreviousTranslationKey == filter.TranslationKey).CurrentTranslationKey;
                    }
                }
            }
        }
    }
}
