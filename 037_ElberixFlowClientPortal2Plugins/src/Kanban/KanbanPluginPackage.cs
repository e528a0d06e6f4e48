/*
 * Connects the Kanban board configuration to the workflow and translation handling of
 * PluginPackageBase. SetAssociatedWorkflows rewrites the drop and double-click workflow ids
 * through the supplied id mapping and passes the custom buttons to the workflow builder.
 * GetAssociatedWorkflows collects the workflows the board refers to. GetTranslations lists entries
 * for column titles, card header, card row labels and texts, custom buttons and the tooltip.
 * UpdateTranslationKeysInConfiguration writes the resulting keys back into columns, card rows and
 * custom buttons.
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

namespace Elberix.Flow.Client.Portal2.Plugins.Kanban
{
    public class KanbanPluginPackage : PluginPackageBase<KanbanConfiguration>
    {
        private readonly ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider;
        private readonly IConfigurationTranslationBuilder<CustomButtonsConfiguration> customButtonsTranslationBuilder;
        private readonly ICustomButtonsWorkflowBuilder customButtonsWorkflowBuilder;

        /// <summary>
        /// All three collaborators are required, so a null fails here rather than at the first
        /// workflow or translation call; the base receives the name "Kanban".
        /// </summary>
        public KanbanPluginPackage(
            ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider,
            ICustomButtonsWorkflowBuilder customButtonsWorkflowBuilder,
            IConfigurationTranslationBuilder<CustomButtonsConfiguration> customButtonsTranslationBuilder
           ) : base("Kanban")
        {
            this.translationKeyUniqueIdentifierProvider = translationKeyUniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(translationKeyUniqueIdentifierProvider));
            this.customButtonsWorkflowBuilder = customButtonsWorkflowBuilder ?? throw new ArgumentNullException(nameof(customButtonsWorkflowBuilder));
            this.customButtonsTranslationBuilder = customButtonsTranslationBuilder ?? throw new ArgumentNullException(nameof(customButtonsTranslationBuilder));
        }

        public override void SetAssociatedWorkflows(
            IPluginConfiguration configuration,
            IReadOnlyDictionary<string, WorkflowImportInput> workflowMappers)
        {
            // The base mapping runs for any configuration type; the Kanban remapping below applies
            // only when the cast succeeds.
            base.SetAssociatedWorkflows(configuration, workflowMappers);

            if (!(configuration is KanbanConfiguration plgConfiguration))
            {
                return;
            }

            #region Set[DoubleClick, Drop] Task Configuration
            // An empty id means no double-click workflow is bound, so nothing is remapped.
            // Otherwise the id in Guid.ToString()'s default hyphenated form must match a mapping
            // key, and Guid.Parse throws FormatException if the mapped TargetId is not a GUID.
            if (plgConfiguration.DoubleClickTask.Id != Guid.Empty)
            {
                var doubleClickTaskId = plgConfiguration.DoubleClickTask.Id.ToString();
                // A null mapping counts as no match. For example, a bound id missing from the
                // mapping, or any bound id when workflowMappers is null, ends with Id Guid.Empty,
                // IsUserWorkflow false and InputTable set to the literal "InputTable", so the
                // board loses its double-click workflow.
                if (workflowMappers != null && workflowMappers.ContainsKey(doubleClickTaskId))
                {
                    var workflowMapping = workflowMappers[doubleClickTaskId];
                    plgConfiguration.DoubleClickTask.Id = Guid.Parse(workflowMapping.TargetId);
                    plgConfiguration.DoubleClickTask.IsUserWorkflow = workflowMapping.TargetIsUserWorkflow;
                }
                else
                {
                    // Fall back
                    plgConfiguration.DoubleClickTask.Id = Guid.Empty;
                    plgConfiguration.DoubleClickTask.IsUserWorkflow = false;
                    plgConfiguration.DoubleClickTask.InputTable = "InputTable";
                }
            }

            // The drop workflow follows the same rules: it is skipped when empty, remapped on a
            // key match and otherwise cleared.
            if (plgConfiguration.DropTask.Id != Guid.Empty)
            {
                var dropTaskId = plgConfiguration.DropTask.Id.ToString();

                if (workflowMappers != null && workflowMappers.ContainsKey(dropTaskId))
                {
                    var workflowMapping = workflowMappers[dropTaskId];
                    plgConfiguration.DropTask.Id = Guid.Parse(workflowMapping.TargetId);
                    plgConfiguration.DropTask.IsUserWorkflow = workflowMapping.TargetIsUserWorkflow;
                }
                else
                {
                    // Fall back
                    plgConfiguration.DropTask.Id = Guid.Empty;
                    plgConfiguration.DropTask.IsUserWorkflow = false;
                    plgConfiguration.DropTask.InputTable = "InputTable";
                }
            }
            #endregion

            // Custom buttons are remapped with the same mapping, even when the drop or
            // double-click ids were just cleared.
            customButtonsWorkflowBuilder.SetAssociatedCustomButtonsWorkflows(plgConfiguration.CustomButtonsConfiguration, workflowMappers);
        }

        public override IEnumerable<string> GetAssociatedWorkflows(IPluginConfiguration configuration)
        {
            // ToList materializes the base result so the Kanban workflows can be appended; a
            // configuration of another type gets only the base list.
            var workflows = base.GetAssociatedWorkflows(configuration).ToList();

            if (!(configuration is KanbanConfiguration plgConfiguration))
            {
                return workflows;
            }

            workflows.AddRange(GetAssociatedTypedWorkflows(configuration));
            workflows.AddRange(customButtonsWorkflowBuilder.GetAssociatedCustomButtonsWorkflows(plgConfiguration.CustomButtonsConfiguration));

            return workflows;
        }

        /// <summary>
        /// Entries come in a fixed order: columns, card header, each card row's label then text,
        /// custom buttons, tooltip. A non-Kanban configuration throws a plain Exception.
        /// </summary>
        public override IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
        {
            if (!(configuration is KanbanConfiguration plgConfiguration))
            {
                throw new Exception("Incorrect configuration");
            }

            var result = new List<ConfigurationTranslationDto>();
            foreach (var column in plgConfiguration.KanbanColumnsConfiguration)
            {
                // A column without a stored key uses the key derived from the plugin id, the
                // "Column" section and its text for both key arguments; a column with a stored key
                // pairs that key with the derived one. For id 7 and text "Done", both branches
                // call GetPortletConfigurationKey(7, "Column", "Done"), and only the first
                // argument differs.
                if (string.IsNullOrEmpty(column.TranslationKey))
                {
                    var columnKey = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "Column", column.Text);
                    result.Add(new ConfigurationTranslationDto(columnKey, columnKey, column.Text));
                }
                else
                {
                    result.Add(new ConfigurationTranslationDto(column.TranslationKey,
                    translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "Column", column.Text), column.Text));
                }
            }

            // The card header and the tooltip store no key, so their key is always derived from
            // the id and section name with null text.
            var header = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "CardHeader", null);
            result.Add(new ConfigurationTranslationDto(header, header, plgConfiguration.CardConfiguration.Header));
            foreach (var row in plgConfiguration.CardConfiguration.CardDataRows)
            {
                // Each row's label and text are keyed on their own under "CardLabel" and
                // "CardText", by the same stored-or-derived rule as columns.
                if (string.IsNullOrEmpty(row.TranslationLabelKey))
                {
                    var labelKey = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "CardLabel", row.Label);
                    result.Add(new ConfigurationTranslationDto(labelKey, labelKey, row.Label));
                }
                else
                {
                    result.Add(new ConfigurationTranslationDto(row.TranslationLabelKey,
                    translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "CardLabel", row.Label), row.Label));
                }

                if (string.IsNullOrEmpty(row.TranslationTextKey))
                {
                    var textKey = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "CardText", row.Text);
                    result.Add(new ConfigurationTranslationDto(textKey, textKey, row.Text));
                }
                else
                {
                    result.Add(new ConfigurationTranslationDto(row.TranslationTextKey,
                    translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "CardText", row.Text), row.Text));
                }
            }

            result.AddRange(customButtonsTranslationBuilder.Get(id, plgConfiguration.CustomButtonsConfiguration));

            var tooltipValue = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "TooltipValue", null);
            var toolTipTranslationKeyDto = new ConfigurationTranslationDto(tooltipValue, tooltipValue, plgConfiguration.TooltipValue);
            result.Add(toolTipTranslationKeyDto);

            return result;
        }

        /// <summary>
        /// Writes keys back into the members GetTranslations reads, except the header and tooltip,
        /// which hold no key. An empty key is filled with the derived key. A stored key is replaced
        /// by the CurrentTranslationKey of the update whose PreviousTranslationKey matches it.
        /// </summary>
        public override void UpdateTranslationKeysInConfiguration(int id,
            IPluginConfiguration configuration, IEnumerable<ConfigurationTranslationDto> translationUpdates)
        {
            if (!(configuration is KanbanConfiguration plgConfiguration))
            {
                throw new Exception("Incorrect configuration");
            }
            // The list is built once because each stored key searches it again and the
            // custom-button builder also receives it.
            var updates = translationUpdates.ToList();

            foreach (var column in plgConfiguration.KanbanColumnsConfiguration)
            {
                if (string.IsNullOrEmpty(column.TranslationKey))
                {
                    column.TranslationKey = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "Column", column.Text);
                }
                else
                {
                    // First throws when no update has this previous key; texts sharing a key get
                    // the same current key, so the first match is taken.
                    column.TranslationKey = updates.First(x => x.PreviousTranslationKey == column.TranslationKey).CurrentTranslationKey;
                }
            }

            foreach (var cardDataRow in plgConfiguration.CardConfiguration.CardDataRows)
            {
                if (string.IsNullOrEmpty(cardDataRow.TranslationLabelKey))
                {
                    cardDataRow.TranslationLabelKey = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "CardLabel", cardDataRow.Label);
                }
                else
                {
                    // Label and text keys search the same update list, so a missing previous key
                    // for either throws just as it does for columns.
                    cardDataRow.TranslationLabelKey = updates.First(x => x.PreviousTranslationKey == cardDataRow.TranslationLabelKey).CurrentTranslationKey;
                }
                if (string.IsNullOrEmpty(cardDataRow.TranslationTextKey))
                {
                    cardDataRow.TranslationTextKey = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "CardText", cardDataRow.Text);
                }
                else
                {
                    cardDataRow.TranslationTextKey = updates.First(x => x.PreviousTranslationKey == cardDataRow.TranslationTextKey).CurrentTranslationKey;
                }
            }

            customButtonsTranslationBuilder.Set(id, plgConfiguration.CustomButtonsConfiguration, updates);
        }
    }
}
