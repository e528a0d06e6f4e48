/*
 * Turns each column into one translation entry. Its key comes from the portlet id, the "Column"
 * prefix and the column name, and its text is the display name. Get yields lazily, so keys are
 * built only as the caller enumerates.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;

namespace Elberix.Flow.Client.Portal2.Plugins.Common.Translations
{
    public class ColumnsTranslationBuilder<T> : IConfigurationTranslationBuilder<T>
        where T : ColumnConfiguration
    {
        private readonly ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider;

        public ColumnsTranslationBuilder(ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider)
        {
            this.translationKeyUniqueIdentifierProvider = translationKeyUniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(translationKeyUniqueIdentifierProvider));
        }

        public IEnumerable<ConfigurationTranslationDto> Get(int id, IEnumerable<T> collection)
        {
            foreach (var c in collection)
            {
                var key = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "Column", c.Name);
                // Previous and current key are the same derived key, since no stored column key is
                // consulted.
                yield return new ConfigurationTranslationDto(key, key, c.DisplayName);
            }
        }

        public void Set(int id, IEnumerable<T> collection, IEnumerable<ConfigurationTranslationDto> changes)
        {
        }
    }
}
