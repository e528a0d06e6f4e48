/*
 * Workflow widget package whose only translations are its custom buttons. GetTranslations asks the
 * button builder for their entries, and UpdateTranslationKeysInConfiguration hands updates back to
 * the same builder. Both throw for any other configuration type. Workflow, connector and
 * list-of-values handling come unchanged from the base package.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Workflow;

public class WorkflowPluginPackage : PluginPackageBase<WorkflowConfiguration>
{
    private readonly IConfigurationTranslationBuilder<CustomButtonsConfiguration> customButtonsTranslationBuilder;

    public WorkflowPluginPackage(IConfigurationTranslationBuilder<CustomButtonsConfiguration> customButtonsTranslationBuilder)
        : base("Workflow")
    {
        // The builder is required, so a null one fails at construction instead of at first use.
        this.customButtonsTranslationBuilder = customButtonsTranslationBuilder ?? throw new ArgumentNullException(nameof(customButtonsTranslationBuilder));
    }

    public override IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
    {
        // Any other configuration type throws before the builder is called.
        if (configuration is not WorkflowConfiguration tableConfig)
        {
            throw new Exception("Incorrect configuration");
        }

        var translations = new List<ConfigurationTranslationDto>();
        // AddRange enumerates the builder's result at once, so the returned list is complete
        // before the method returns.
        translations.AddRange(customButtonsTranslationBuilder.Get(id, tableConfig.CustomButtonsConfiguration));

        return translations;
    }

    public override void UpdateTranslationKeysInConfiguration(int id, IPluginConfiguration configuration, IEnumerable<ConfigurationTranslationDto> translationUpdates)
    {
        if (configuration is not WorkflowConfiguration tableConfig)
        {
            throw new Exception("Incorrect configuration");
        }

        // Only the custom buttons receive updated keys; nothing else in this configuration is
        // touched.
        customButtonsTranslationBuilder.Set(id, tableConfig.CustomButtonsConfiguration, translationUpdates);
    }
}
