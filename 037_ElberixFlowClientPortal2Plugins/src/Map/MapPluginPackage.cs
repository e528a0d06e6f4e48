/*
 * Plugin package for the map type that reports and remaps the workflows, connectors and
 * translatable texts held in a MapConfiguration. The Get and Set methods mirror each other. The
 * workflow pair combines the base class's typed-workflow handling with the custom-buttons workflow
 * builder. The connector pair covers the main query through the base class, then the real-time and
 * static queries here. Workflow and connector methods return nothing or do nothing for a
 * configuration of another type, while the two translation methods throw. Translations are read
 * for tooltip, label and custom buttons, but only custom buttons are passed back on update.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.Common.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common.Workflows;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Plugins.Map;

public class MapPluginPackage : PluginPackageBase<MapConfiguration>
{
    private readonly ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider;
    private readonly IConfigurationTranslationBuilder<Plugins.PluginConfiguration.CustomButtonsConfiguration> customButtonsTranslationBuilder;
    private readonly ICustomButtonsWorkflowBuilder customButtonsWorkflowBuilder;

    public MapPluginPackage(
        ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider,
        IConfigurationTranslationBuilder<Plugins.PluginConfiguration.CustomButtonsConfiguration> customButtonsTranslationBuilder,
        ICustomButtonsWorkflowBuilder customButtonsWorkflowBuilder) 
        : base(PluginTypeDto.Map)
    {
        // All three dependencies are checked here, so a missing one fails at construction rather
        // than midway through an import or export.
        this.translationKeyUniqueIdentifierProvider = translationKeyUniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(translationKeyUniqueIdentifierProvider));
        this.customButtonsTranslationBuilder = customButtonsTranslationBuilder ?? throw new ArgumentNullException(nameof(customButtonsTranslationBuilder));
        this.customButtonsWorkflowBuilder = customButtonsWorkflowBuilder ?? throw new ArgumentNullException(nameof(customButtonsWorkflowBuilder));
    }

    /// <inherited/>
    public override IEnumerable<string> GetAssociatedWorkflows(IPluginConfiguration configuration)
    {
        // Created before the type check so that a foreign configuration gets an empty list, never
        // null.
        List<string> workflowsToMap = new List<string>();

        if (!(configuration is MapConfiguration typedConfiguration))
        {
            return workflowsToMap;
        }

        // Typed workflows from the base class come first, then those referenced by custom buttons;
        // AddRange does not remove duplicates.
        workflowsToMap.AddRange(GetAssociatedTypedWorkflows(typedConfiguration));
        workflowsToMap.AddRange(customButtonsWorkflowBuilder.GetAssociatedCustomButtonsWorkflows(typedConfiguration.CustomButtonsConfiguration));

        return workflowsToMap;
    }

    /// <inherited/>
    public override IEnumerable<string> GetAssociatedConnectors(IPluginConfiguration configuration)
    {
        // Gives each connector of the main, real-time and static queries.
        if (!(configuration is MapConfiguration typedConfiguration))
        {
            // Being an iterator, none of this method runs until the result is enumerated, and a
            // foreign configuration then just ends the sequence with no error.
            yield break;
        }

        // Empty names are skipped; a connector used by several queries is yielded more than once.
        // The base class gives the main Query's connector.
        foreach (var connectorName in base.GetAssociatedConnectors(typedConfiguration))
        {
            yield return connectorName;
        }

        // ConnectorName is null on a fresh QueryConfiguration, which IsNullOrEmpty covers;
        // RealTimeQuery itself must be non-null or this throws.
        if (!string.IsNullOrEmpty(typedConfiguration.RealTimeQuery.ConnectorName))
        {
            yield return typedConfiguration.RealTimeQuery.ConnectorName;
        }

        if (!string.IsNullOrEmpty(typedConfiguration.StaticQuery.ConnectorName))
        {
            yield return typedConfiguration.StaticQuery.ConnectorName;
        }
    }

    /// <inherited/>
    public override void SetAssociatedWorkflows(IPluginConfiguration configuration, IReadOnlyDictionary<string, WorkflowImportInput> workflowMappers)
    {
        if (!(configuration is MapConfiguration typedConfiguration))
        {
            return;
        }

        // Same order as GetAssociatedWorkflows: typed workflows through the base class first, then
        // custom buttons.
        base.SetAssociatedTypedWorkflows(typedConfiguration, workflowMappers);
        customButtonsWorkflowBuilder.SetAssociatedCustomButtonsWorkflows(typedConfiguration.CustomButtonsConfiguration, workflowMappers);
    }

    /// <inherited/>
    public override void SetAssociatedConnectors(IPluginConfiguration configuration, IReadOnlyDictionary<string, string> connectorMappers)
    {
        if (!(configuration is MapConfiguration typedConfiguration))
        {
            return;
        }

        // Names missing from the dictionary are left unchanged, so a partial mapping does not
        // fail. The base class maps the main Query's connector.
        base.SetAssociatedConnectors(typedConfiguration, connectorMappers);

        // The old name is looked up once and replaced by its mapped value, which is not looked up
        // again. For example, with {"old": "new"}, a real-time connector "old" becomes "new" while
        // a static connector "other" is left as it is.
        if (!string.IsNullOrEmpty(typedConfiguration.RealTimeQuery.ConnectorName) && connectorMappers.ContainsKey(typedConfiguration.RealTimeQuery.ConnectorName))
        {
            typedConfiguration.RealTimeQuery.ConnectorName = connectorMappers[typedConfiguration.RealTimeQuery.ConnectorName];
        }

        if (!string.IsNullOrEmpty(typedConfiguration.StaticQuery.ConnectorName) && connectorMappers.ContainsKey(typedConfiguration.StaticQuery.ConnectorName))
        {
            typedConfiguration.StaticQuery.ConnectorName = connectorMappers[typedConfiguration.StaticQuery.ConnectorName];
        }
    }

    /// <inheritdoc />
    public override IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
    {
        if (!(configuration is MapConfiguration typedConfiguration))
        {
            throw new Exception("Incorrect configuration");
        }

        // The key is built from the plugin id and a fixed name, and is passed as both the first
        // and second DTO argument, with the configured text as the third.
        var tooltipKey = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "MapTooltip", null);
        
        var translations = new List<ConfigurationTranslationDto>();

        // Reads the map's own TooltipValue, not the base-class property of the same name. The
        // entry is added even when ShowTooltip is false or the text is null.
        translations.Add(new ConfigurationTranslationDto(tooltipKey, tooltipKey, typedConfiguration.TooltipValue));

        var labelKey = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "MapLabel", null);
        translations.Add(new ConfigurationTranslationDto(labelKey, labelKey, typedConfiguration.LabelValue));


        // Custom button entries are appended after the tooltip and label entries.
        translations.AddRange(customButtonsTranslationBuilder.Get(id, typedConfiguration.CustomButtonsConfiguration));

        return translations;
    }

    /// <inheritdoc />
    public override void UpdateTranslationKeysInConfiguration(int id, IPluginConfiguration configuration, IEnumerable<ConfigurationTranslationDto> translationUpdates)
    {
        if (!(configuration is MapConfiguration typedConfiguration))
        {
            throw new Exception("Incorrect configuration");
        }

        // Only the custom buttons go to the builder; the tooltip and label entries produced by
        // GetTranslations are not handled in this method.
        customButtonsTranslationBuilder.Set(id, typedConfiguration.CustomButtonsConfiguration, translationUpdates);
    }
}
