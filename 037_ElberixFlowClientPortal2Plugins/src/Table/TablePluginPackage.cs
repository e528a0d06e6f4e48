/*
 * Connects the table configuration to list-of-values, workflow and translation handling. The Get
 * methods collect LOV ids from LOV-typed columns, the edit handler's CRUD and quick action
 * workflows plus button workflows, and translations from columns and buttons. The Set methods
 * rewrite those ids in place through mapping dictionaries and leave unmapped ids unchanged. Quick
 * action ids are Guids while the workflow mappings use string keys, so those ids pass through
 * ToString and back through new Guid.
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
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;

namespace Elberix.Flow.Client.Portal2.Plugins.Table;

public class TablePluginPackage : PluginPackageBase<TableConfiguration>
{
    private readonly IConfigurationTranslationBuilder<ColumnConfiguration> columnsConfigurationTranslationBuilder;
    private readonly IConfigurationTranslationBuilder<CustomButtonsConfiguration> customButtonsTranslationBuilder;
    private readonly ICustomButtonsWorkflowBuilder customButtonsWorkflowBuilder;

    public TablePluginPackage(
            IConfigurationTranslationBuilder<ColumnConfiguration> columnsConfigurationTranslationBuilder,
            IConfigurationTranslationBuilder<CustomButtonsConfiguration> customButtonsTranslationBuilder,
            ICustomButtonsWorkflowBuilder customButtonsWorkflowBuilder
        )
        : base("Table")
    {
        this.columnsConfigurationTranslationBuilder = columnsConfigurationTranslationBuilder ?? throw new ArgumentNullException(nameof(columnsConfigurationTranslationBuilder));
        this.customButtonsTranslationBuilder = customButtonsTranslationBuilder ?? throw new ArgumentNullException(nameof(customButtonsTranslationBuilder));
        this.customButtonsWorkflowBuilder = customButtonsWorkflowBuilder ?? throw new ArgumentNullException(nameof(customButtonsWorkflowBuilder));
    }

    public override IEnumerable<Guid> GetAssociatedListOfValuesCodes(IPluginConfiguration configuration)
    {
        if (configuration is not TableConfiguration tableConfiguration)
        {
            // Returns null rather than an empty list for another configuration type, so callers
            // must handle null.
            return null;
        }

        var associatedLoVCodes = new List<Guid>();

        // Only LOV columns with a non-empty id count, and duplicates stay: two columns on the same
        // LOV add it twice.
        foreach (var columnConfiguration in tableConfiguration.ColumnsConfiguration.Where(columnConfiguration => columnConfiguration.DataType == DataType.Lov && columnConfiguration.LovId != Guid.Empty))
        {
            associatedLoVCodes.Add(columnConfiguration.LovId);
        }

        return associatedLoVCodes;
    }

    public override IEnumerable<string> GetAssociatedWorkflows(IPluginConfiguration configuration)
    {
        var associatedWorkflowIds = base.GetAssociatedWorkflows(configuration).ToList();

        if (configuration is not TableConfiguration tableConfig)
        {
            return associatedWorkflowIds;
        }

        // Crud.Id is a string and is added even when it is null or blank; the filter at the end
        // removes it.
        if (!associatedWorkflowIds.Contains(tableConfig.EditHandler.Crud.Id))
        {
            associatedWorkflowIds.Add(tableConfig.EditHandler.Crud.Id);
        }

        // QuickAction.Id is a Guid, so Guid.Empty means no quick action. Its string form is what
        // the list and the mappings use.
        if (tableConfig.EditHandler.QuickAction.Id != Guid.Empty)
        {
            if (!associatedWorkflowIds.Contains(tableConfig.EditHandler.QuickAction.Id.ToString()))
            {
                associatedWorkflowIds.Add(tableConfig.EditHandler.QuickAction.Id.ToString());
            }
        }

        associatedWorkflowIds.AddRange(customButtonsWorkflowBuilder.GetAssociatedCustomButtonsWorkflows(tableConfig.CustomButtonsConfiguration));

        // Keeps the first occurrence of each id and drops blanks, so ["a", null, "a", "b"] becomes
        // ["a", "b"].
        return associatedWorkflowIds.Distinct().Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
    }

    public override void SetAssociatedWorkflows(IPluginConfiguration configuration, IReadOnlyDictionary<string, WorkflowImportInput> workflowMappers)
    {
        // Base mapping runs first, then the table-specific ids below.
        base.SetAssociatedWorkflows(configuration, workflowMappers);

        if (configuration is TableConfiguration tableConfig)
        {
            // Set edit workflow Id
            if (!string.IsNullOrEmpty(tableConfig.EditHandler.Crud.Id) && workflowMappers.ContainsKey(tableConfig.EditHandler.Crud.Id))
            {
                // A mapped CRUD workflow takes both the target id and the target's user-workflow
                // flag; an empty or unmapped id is left untouched.
                var workflowMapper = workflowMappers[tableConfig.EditHandler.Crud.Id];

                tableConfig.EditHandler.Crud.Id = workflowMapper.TargetId;
                tableConfig.EditHandler.Crud.IsUserWorkflow = workflowMapper.TargetIsUserWorkflow;
            }

            // Set quickAction workflow Id
            if (tableConfig.EditHandler.QuickAction.Id != Guid.Empty)
            {
                if (workflowMappers.ContainsKey(tableConfig.EditHandler.QuickAction.Id.ToString()))
                {
                    var workflowMapper = workflowMappers[tableConfig.EditHandler.QuickAction.Id.ToString()];

                    // TargetId must be a Guid string here because new Guid rejects any other
                    // format, whereas the CRUD id above accepts any string.
                    tableConfig.EditHandler.QuickAction.Id = new Guid(workflowMapper.TargetId);
                    tableConfig.EditHandler.QuickAction.IsUserWorkflow = workflowMapper.TargetIsUserWorkflow;
                }
            }

            // Button workflows are remapped last, by the shared button builder.
            customButtonsWorkflowBuilder.SetAssociatedCustomButtonsWorkflows(tableConfig.CustomButtonsConfiguration, workflowMappers);
        }
    }

    public override void SetAssociatedListOfValues(IPluginConfiguration configuration, IReadOnlyDictionary<Guid, Guid> listOfValueMappers)
    {
        if (configuration is not TableConfiguration tableConfiguration)
        {
            return;
        }

        // A null mapping means there is nothing to remap, so the configuration is left unchanged.
        if (listOfValueMappers is null)
        {
            return;
        }

        foreach (var lovColumnConfiguration in tableConfiguration.ColumnsConfiguration.Where(columnConfiguration => columnConfiguration.DataType == DataType.Lov &&
                                                                                                                     columnConfiguration.LovId != Guid.Empty))
        {
            // For example, with {A: B}, a LOV column on A moves to B and one on C keeps C. Non-LOV
            // columns are skipped even if they carry an id.
            if (listOfValueMappers.ContainsKey(lovColumnConfiguration.LovId))
            {
                lovColumnConfiguration.LovId = listOfValueMappers[lovColumnConfiguration.LovId];
            }
        }
    }

    /// <summary>
    /// Reports true, marking this package as one that uses lists of values.
    /// </summary>
    public override bool HasListOfValues() => true;

    public override IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
    {
        if (configuration is not TableConfiguration tableConfig)
        {
            // Unlike the LOV and workflow methods, a wrong configuration type throws here.
            throw new Exception("Incorrect configuration");
        }

        var translations = new List<ConfigurationTranslationDto>();
        // Column translations come first, then button translations, following the order of the two
        // builder calls.
        translations.AddRange(columnsConfigurationTranslationBuilder.Get(id, tableConfig.ColumnsConfiguration));
        translations.AddRange(customButtonsTranslationBuilder.Get(id, tableConfig.CustomButtonsConfiguration));

        return translations;
    }

    public override void UpdateTranslationKeysInConfiguration(int id, IPluginConfiguration configuration, IEnumerable<ConfigurationTranslationDto> translationUpdates)
    {
        if (configuration is not TableConfiguration tableConfig)
        {
            throw new Exception("Incorrect configuration");
        }

        // Only button keys are written back; column translations are produced by GetTranslations
        // but not updated here.
        customButtonsTranslationBuilder.Set(id, tableConfig.CustomButtonsConfiguration, translationUpdates);
    }
}
