/*
 * Connects the scheduler configuration to translation, workflow and connector handling.
 * Translations are one tooltip entry plus whatever the custom button builder yields, and only the
 * buttons get keys written back. The workflow and connector lists start from the base results and
 * add the typed workflows, the button workflows and the resources and assignments query
 * connectors. The matching Set methods run the base first and then remap those extra places
 * through the given mapping dictionaries. Each override checks the configuration type before
 * touching scheduler-specific data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.Common.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common.Workflows;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Scheduler;

/// <summary>
/// Package for the "Scheduler" widget: tooltip and button translations, plus typed and button
/// workflow and query connector remapping.
/// </summary>
public class SchedulerPluginPackage : PluginPackageBase<SchedulerConfiguration>
{
    private readonly IConfigurationTranslationBuilder<CustomButtonsConfiguration> customButtonsTranslationBuilder;
    private readonly ICustomButtonsWorkflowBuilder customButtonsWorkflowBuilder;
    /// <summary>
    /// Used only to build the tooltip's translation key; button keys come from the button builder.
    /// </summary>
    private readonly ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider;

    public SchedulerPluginPackage(
        IConfigurationTranslationBuilder<CustomButtonsConfiguration> customButtonsTranslationBuilder,
        ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider,
        ICustomButtonsWorkflowBuilder customButtonsWorkflowBuilder) 
        : base("Scheduler")
    {
        // Every dependency is required, so a null one fails construction at once instead of at
        // first use.
        this.customButtonsTranslationBuilder = customButtonsTranslationBuilder ?? throw new ArgumentNullException(nameof(customButtonsTranslationBuilder));
        this.customButtonsWorkflowBuilder = customButtonsWorkflowBuilder ?? throw new ArgumentNullException(nameof(customButtonsWorkflowBuilder));
        this.translationKeyUniqueIdentifierProvider = translationKeyUniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(translationKeyUniqueIdentifierProvider));
    }

    public override IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
    {
        // A non-scheduler configuration is an error here, unlike the workflow and connector
        // methods, which fall back to the base results.
        if (configuration is not SchedulerConfiguration schedulerConfig)
        {
            throw new Exception("Incorrect configuration");
        }

        var translations = new List<ConfigurationTranslationDto>();

        // The key is built from the widget id and the property name TooltipValue, a property
        // inherited from the base configuration.
        string key = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, nameof(schedulerConfig.TooltipValue));
        // The same key is passed as both of the first two arguments, with the current tooltip text
        // last. The entry is added even when that text is null or empty.
        ConfigurationTranslationDto translationDto = new(key, key, schedulerConfig.TooltipValue);
        translations.Add(translationDto);

        translations.AddRange(customButtonsTranslationBuilder.Get(id, schedulerConfig.CustomButtonsConfiguration));

        return translations;
    }

    public override void UpdateTranslationKeysInConfiguration(int id, IPluginConfiguration configuration, IEnumerable<ConfigurationTranslationDto> translationUpdates)
    {
        if (configuration is not SchedulerConfiguration schedulerConfig)
        {
            throw new Exception("Incorrect configuration");
        }

        // Only button keys are written back; the tooltip entry produced by GetTranslations has no
        // counterpart in this method.
        customButtonsTranslationBuilder.Set(id, schedulerConfig.CustomButtonsConfiguration, translationUpdates);
    }

    public override IEnumerable<string> GetAssociatedWorkflows(IPluginConfiguration configuration)
    {
        // Copied with ToList so that the scheduler's additions build on a list of their own.
        var associatedWorkflowIds = base.GetAssociatedWorkflows(configuration).ToList();

        if (configuration is not SchedulerConfiguration schedulerConfig)
        {
            // For any other configuration type, the base result is returned as is, without the
            // duplicate and blank filtering below.
            return associatedWorkflowIds;
        }

        associatedWorkflowIds.AddRange(GetAssociatedTypedWorkflows(configuration));
        associatedWorkflowIds.AddRange(customButtonsWorkflowBuilder.GetAssociatedCustomButtonsWorkflows(schedulerConfig.CustomButtonsConfiguration));

        // Drops duplicates and null, empty or whitespace ids. For example, base ["a", ""] plus
        // typed ["a"] plus buttons ["b"] gives ["a", "b"].
        return associatedWorkflowIds.Distinct().Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
    }

    public override void SetAssociatedWorkflows(IPluginConfiguration configuration, IReadOnlyDictionary<string, WorkflowImportInput> workflowMappers)
    {
        // Base remapping runs first, even for a non-scheduler configuration, which then stops at
        // the type check.
        base.SetAssociatedWorkflows(configuration, workflowMappers);

        if (configuration is not SchedulerConfiguration schedulerConfig)
        {
            return;
        }

        SetAssociatedTypedWorkflows(configuration, workflowMappers);
        customButtonsWorkflowBuilder.SetAssociatedCustomButtonsWorkflows(schedulerConfig.CustomButtonsConfiguration, workflowMappers);
    }

    /// <summary>
    /// The base gives the main Query's connector; the resources and assignments queries may each
    /// name their own.
    /// </summary>
    public override IEnumerable<string> GetAssociatedConnectors(IPluginConfiguration configuration)
    {
        var connectorNames = base.GetAssociatedConnectors(configuration).ToList();

        if (configuration is SchedulerConfiguration schedulerConfig)
        {
            // Null or empty connector names are skipped, but duplicates are not removed: if Query
            // and ResourcesQuery both name "X", "X" appears twice.
            connectorNames.AddRange(new[] { schedulerConfig.ResourcesQuery, schedulerConfig.AssignmentsQuery }.Select(q => q.ConnectorName).Where(s => !string.IsNullOrEmpty(s)));
        }

        return connectorNames;
    }

    public override void SetAssociatedConnectors(IPluginConfiguration configuration, IReadOnlyDictionary<string, string> connectorMappers)
    {
        // The base mapping runs first; the loop below handles only the two scheduler queries.
        base.SetAssociatedConnectors(configuration, connectorMappers);

        if (configuration is not SchedulerConfiguration schedulerConfig)
        {
            return;
        }

        foreach (var query in new[] { schedulerConfig.ResourcesQuery, schedulerConfig.AssignmentsQuery })
        {
            // A name missing from the mapping stays as it is. For example, with {"A": "B"},
            // ResourcesQuery "A" becomes "B" while AssignmentsQuery "C" stays "C".
            if (!string.IsNullOrEmpty(query.ConnectorName) && connectorMappers.ContainsKey(query.ConnectorName))
            {
                query.ConnectorName = connectorMappers[query.ConnectorName];
            }
        }
    }
}
