/*
 * Collects translation entries for custom buttons and writes updated keys back into them, using
 * the "CustomButton" prefix. For each button, Get yields its stored key as the previous key and a
 * key derived from the portlet id and button name as the current one. A button with no stored key
 * gets the derived key for both. Set consumes such entries and replaces each stored key with the
 * current key paired to it. Get is lazy, so if its result is enumerated after Set has run, it
 * reports the keys Set wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Common.Translations
{
    public class CustomButtonsTranslationBuilder<T> : IConfigurationTranslationBuilder<T>
        where T : CustomButtonsConfiguration
    {
        private readonly ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider;

        public CustomButtonsTranslationBuilder(ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider)
        {
            this.translationKeyUniqueIdentifierProvider = translationKeyUniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(translationKeyUniqueIdentifierProvider));
        }

        public IEnumerable<ConfigurationTranslationDto> Get(int id, IEnumerable<T> collection)
        {
            foreach (var c in collection)
            {
                if (string.IsNullOrEmpty(c.TranslationKey))
                {
                    var key = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "CustomButton", c.Name);
                    yield return new ConfigurationTranslationDto(key, key, c.Name);
                }
                else
                {
                    // A renamed button gets two different keys: stored "portlet5CustomButtonSave"
                    // with name "Save All" gives current "portlet5CustomButtonSaveAll".
                    yield return new ConfigurationTranslationDto(c.TranslationKey, translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "CustomButton", c.Name),
                        c.Name);
                }
            }
        }

        /// <summary>
        /// Every stored key must match an entry in changes, or First throws. Passing the output of
        /// Get for the same collection satisfies this; buttons sharing a key take the first match.
        /// </summary>
        public void Set(int id, IEnumerable<T> collection, IEnumerable<ConfigurationTranslationDto> changes)
        {
            // Materialized once so every First scan reuses it rather than re-enumerating changes,
            // which could rebuild a lazy sequence for each button.
            var changesList = changes.ToList();
            foreach (var customButtonsConfiguration in collection)
            {
                if (string.IsNullOrEmpty(customButtonsConfiguration.TranslationKey))
                {
                    customButtonsConfiguration.TranslationKey = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "CustomButton", customButtonsConfiguration.Name);
                }
                else
                {
                    customButtonsConfiguration.TranslationKey = changesList.First(x => x.PreviousTranslationKey == customButtonsConfiguration.TranslationKey).CurrentTranslationKey;
                }
            }
        }
    }
}
