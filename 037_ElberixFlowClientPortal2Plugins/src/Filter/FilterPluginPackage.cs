/*
 * Plugin package for the filter widget, created under the name "Filter". It reports the
 * list-of-values ids used by filters of type Lov and swaps them through an old-to-new id mapping
 * on import. It also hands translation collection and key updates for the configuration's groups
 * to the injected filters builder. Its list-of-values methods return null or do nothing for a
 * configuration of another type, while its translation methods throw.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.Common.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Filter
{
    public class FilterPluginPackage : PluginPackageBase<FilterConfiguration>
    {
        private readonly IConfigurationTranslationBuilder<PluginConfiguration.Filter.FilterGroup> filtersTranslationBuilder;

        public FilterPluginPackage(IConfigurationTranslationBuilder<PluginConfiguration.Filter.FilterGroup> filtersTranslationBuilder)
            : base("Filter")
        {
            this.filtersTranslationBuilder = filtersTranslationBuilder ?? throw new ArgumentNullException(nameof(filtersTranslationBuilder));
        }

        public override IEnumerable<Guid> GetAssociatedListOfValuesCodes(IPluginConfiguration configuration)
        {
            var c = configuration as FilterConfiguration;

            if (c == null)
            {
                // Null rather than an empty list signals a configuration of another type.
                return null;
            }

            var result = new List<Guid>();

            foreach (var group in c.Groups)
            {
                foreach (var filter in group.Filters)
                {
                    // Only Lov filters with a non-empty id count. An id used by two filters
                    // appears twice, since no duplicates are removed.
                    if (filter.InputType == DataType.Lov && filter.LovId != Guid.Empty)
                    {
                        result.Add(filter.LovId);
                    }
                }
            }

            return result;
        }

        public override void SetAssociatedListOfValues(IPluginConfiguration configuration, IReadOnlyDictionary<Guid, Guid> listOfValueMappers)
        {
            var c = configuration as FilterConfiguration;

            if (c == null)
            {
                return;
            }

            foreach (var group in c.Groups)
            {
                foreach (var filter in group.Filters)
                {
                    // Ids absent from the mapping are left unchanged.
                    if (filter.InputType == DataType.Lov && filter.LovId != Guid.Empty && listOfValueMappers.ContainsKey(filter.LovId))
                    {
                        filter.LovId = listOfValueMappers[filter.LovId];
                    }
                }
            }
        }

        public override bool HasListOfValues()
        {
            // Always true, whether or not any filter is a Lov.
            return true;
        }

        public override IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
        {
            var config = configuration as FilterConfiguration;
            if (config == null)
            {
                throw new Exception("Incorrect configuration");
            }

            var translations = new List<ConfigurationTranslationDto>();

            translations.AddRange(filtersTranslationBuilder.Get(id, config.Groups));

            return translations;
        }

        public override void UpdateTranslationKeysInConfiguration(int id, IPluginConfiguration configuration, IEnumerable<ConfigurationTranslationDto> translationUpdates)
        {
            var config = configuration as FilterConfiguration;
            if (config == null)
            {
                throw new Exception("Incorrect configuration");
            }

            // The builder also generates keys for filters that had none, and it throws if a stored
            // key has no matching change.
            filtersTranslationBuilder.Set(id, config.Groups, translationUpdates);
        }
    }
}
