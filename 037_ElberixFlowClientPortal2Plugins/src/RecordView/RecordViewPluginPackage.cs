/*
 * Registers the record view plugin type and sends the translation work for its groups to an
 * injected builder. Both overrides cast the configuration to RecordViewConfiguration and throw a
 * plain Exception for any other type. GetTranslations gathers the builder's entries for Groups
 * into a list. UpdateTranslationKeysInConfiguration passes the updates back to the builder's Set
 * for the same groups.
 */
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Plugins.RecordView;

public class RecordViewPluginPackage : PluginPackageBase<RecordViewConfiguration>
{
    private readonly IConfigurationTranslationBuilder<RecordViewGroup> recordViewTranslationBuilder;


    public RecordViewPluginPackage(
        IConfigurationTranslationBuilder<RecordViewGroup> recordViewTranslationBuilder
    ) : base(Dto.PluginTypeDto.RecordView)
    {
        // The literal matches the parameter's name, so the exception reports the same name that
        // nameof would.
        this.recordViewTranslationBuilder = recordViewTranslationBuilder ?? throw new System.ArgumentNullException("recordViewTranslationBuilder");
    }

    public override IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
    {
        if (!(configuration is RecordViewConfiguration typedConfiguration))
        {
            throw new Exception("Incorrect configuration");
        }

        List<ConfigurationTranslationDto> translations = new List<ConfigurationTranslationDto>();

        // AddRange enumerates the builder's result here, so any lazy sequence is resolved before
        // the list is returned.
        translations.AddRange(recordViewTranslationBuilder.Get(id, typedConfiguration.Groups));

        return translations;
    }
    public override void UpdateTranslationKeysInConfiguration(int id, IPluginConfiguration configuration, IEnumerable<ConfigurationTranslationDto> translationUpdates)
    {
        if (!(configuration is RecordViewConfiguration typedConfiguration))
        {
            throw new Exception("Incorrect configuration");
        }

        recordViewTranslationBuilder.Set(id, typedConfiguration.Groups, translationUpdates);
    }
}
