/*
 * Text widget package that exposes the widget's Value as one translatable entry, keyed by widget
 * id and property name. Translation updates are left to the base package.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Text;

public class TextPluginPackage : PluginPackageBase<TextConfiguration>
{
    private readonly ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider;

    public TextPluginPackage(ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider)
        : base("Text")
    {
        this.translationKeyUniqueIdentifierProvider = translationKeyUniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(translationKeyUniqueIdentifierProvider));
    }

    public override IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
    {
        // Because the method uses yield return, this type check and its exception run only when
        // the result is first enumerated, not when GetTranslations is called.
        if (configuration is not TextConfiguration textConfig)
        {
            throw new Exception("Incorrect configuration");
        }

        var key = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, nameof(textConfig.Value));

        yield return new ConfigurationTranslationDto(key, key, textConfig.Value);
    }
}
