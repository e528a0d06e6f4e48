/*
 * Translation contract: read a configuration's translations for an id, then write updated keys
 * back. The chart plugin packages override methods with these signatures.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.DAL;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Interfaces
{
    public interface ITranslatable
    {
        IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration);

        void UpdateTranslationKeysInConfiguration(int id, IPluginConfiguration configuration, IEnumerable<ConfigurationTranslationDto> translationUpdates);
    }
}
