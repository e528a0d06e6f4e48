/*
 * Every override first casts to GanttConfiguration. The translation methods throw for any other
 * type, while the workflow and connector methods then return or apply only the base behaviour.
 * Translations combine the column builder, the custom button builder and one tooltip entry, but
 * only custom button keys are written back, because the other keys are derived afresh from the id
 * and names. Workflows merge the base list, the typed workflows and the custom button workflows,
 * then remove duplicates and blanks. Connectors extend the base set with the resources,
 * assignments and dependencies queries, each of which must be non-null.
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

namespace Elberix.Flow.Client.Portal2.Plugins.Gantt
{
    /// <summary>
    /// Gantt widget package: gathers column, custom button and tooltip texts for translation and
    /// remaps custom button workflows and the connectors of its four queries on import.
    /// </summary>
    public class GanttPluginPackage : PluginPackageBase<GanttConfiguration>
    {
        private readonly IConfigurationTranslationBuilder<ColumnConfiguration> columnsConfigurationTranslationBuilder;
        private readonly IConfigurationTranslationBuilder<CustomButtonsConfiguration> customButtonsTranslationBuilder;
        private readonly ICustomButtonsWorkflowBuilder customButtonsWorkflowBuilder;
        /// <summary>
        /// Used here only for the tooltip key.
        /// </summary>
        private readonly ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider;

        public GanttPluginPackage(IConfigurationTranslationBuilder<ColumnConfiguration> columnsConfigurationTranslationBuilder,
            IConfigurationTranslationBuilder<CustomButtonsConfiguration> customButtonsTranslationBuilder, ICustomButtonsWorkflowBuilder customButtonsWorkflowBuilder,
            ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider)
            : base("Gantt")
        {
            this.columnsConfigurationTranslationBuilder =
                columnsConfigurationTranslationBuilder ?? throw new ArgumentNullException(nameof(columnsConfigurationTranslationBuilder));
            this.customButtonsTranslationBuilder =
                customButtonsTranslationBuilder ?? throw new ArgumentNullException(nameof(customButtonsTranslationBuilder));
            this.customButtonsWorkflowBuilder = customButtonsWorkflowBuilder ?? throw new ArgumentNullException(nameof(customButtonsWorkflowBuilder));
            this.translationKeyUniqueIdentifierProvider = translationKeyUniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(translationKeyUniqueIdentifierProvider));
        }

        public override IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
        {
            var config = configuration as GanttConfiguration;

            if (config == null)
            {
                throw new Exception("Incorrect configuration");
            }

            var translations = new List<ConfigurationTranslationDto>();
            translations.AddRange(columnsConfigurationTranslationBuilder.Get(id, config.ColumnsConfiguration));
            translations.AddRange(customButtonsTranslationBuilder.Get(id, config.CustomButtonsConfiguration));

            // With null text no suffix is appended, so id 9 gives "portlet9TooltipValue".
            var tooltipKey = translationKeyUniqueIdentifierProvider.GetPortletConfigurationKey(id, "TooltipValue", null);
            // Previous and current keys match, as the tooltip has no stored key.
            var tooltipTranslation = new ConfigurationTranslationDto(tooltipKey, tooltipKey, config.TooltipValue);
            translations.Add(tooltipTranslation);
            return translations;
        }

        public override void UpdateTranslationKeysInConfiguration(int id, IPluginConfiguration configuration, IEnumerable<ConfigurationTranslationDto> translationUpdates)
        {
            var config = configuration as GanttConfiguration;

            if (config == null)
            {
                throw new Exception("Incorrect configuration");
            }

            // Columns and tooltip are not passed on, because their keys are recomputed from the id
            // and names each time GetTranslations runs.
            customButtonsTranslationBuilder.Set(id, config.CustomButtonsConfiguration, translationUpdates);
        }

        public override IEnumerable<string> GetAssociatedWorkflows(IPluginConfiguration configuration)
        {
            // ToList copies the base result so entries can be appended. For another configuration
            // type, that copy is returned without the blank filter.
            var result = base.GetAssociatedWorkflows(configuration).ToList();
            var c = configuration as GanttConfiguration;

            if (c == null)
            {
                return result;
            }

            result.AddRange(GetAssociatedTypedWorkflows(configuration));
            result.AddRange(customButtonsWorkflowBuilder.GetAssociatedCustomButtonsWorkflows(c.CustomButtonsConfiguration));

            // Removes repeats across the three sources, then drops null or whitespace ids, such as
            // those of buttons with no workflow.
            return result.Distinct().Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
        }

        public override void SetAssociatedWorkflows(IPluginConfiguration configuration, IReadOnlyDictionary<string, WorkflowImportInput> workflowMappers)
        {
            // The base mapping runs before the buttons and typed workflows are remapped.
            base.SetAssociatedWorkflows(configuration, workflowMappers);

            var c = configuration as GanttConfiguration;

            if (c != null)
            {
                // Unmapped buttons keep their id and flag.
                customButtonsWorkflowBuilder.SetAssociatedCustomButtonsWorkflows(c.CustomButtonsConfiguration, workflowMappers);
                SetAssociatedTypedWorkflows(configuration, workflowMappers);
            }
        }

        /// <summary>
        /// The base gives the main Query's connector; the resources, assignments and dependencies
        /// queries may each name their own.
        /// </summary>
        public override IEnumerable<string> GetAssociatedConnectors(IPluginConfiguration configuration)
        {
            // Copied so the three extra connector names can be appended.
            var result = base.GetAssociatedConnectors(configuration).ToList();
            var c = configuration as GanttConfiguration;

            if (c != null)
            {
                // Null or empty names are skipped but repeats are kept, so a connector used by two
                // queries is listed twice.
                result.AddRange(new[] { c.ResourcesQuery, c.AssignmentsQuery, c.DependenciesQuery }.Select(q => q.ConnectorName).Where(s => !string.IsNullOrEmpty(s)));
            }

            return result;
        }

        public override void SetAssociatedConnectors(IPluginConfiguration configuration, IReadOnlyDictionary<string, string> connectorMappers)
        {
            base.SetAssociatedConnectors(configuration, connectorMappers);

            var c = configuration as GanttConfiguration;

            if (c != null)
            {
                // Each query is checked on its own against the mapping, so a connector shared by
                // several queries is replaced in each.
                foreach (var query in new[] { c.ResourcesQuery, c.AssignmentsQuery, c.DependenciesQuery })
                {
                    // The empty check runs first, which keeps a null name away from ContainsKey.
                    if (!string.IsNullOrEmpty(query.ConnectorName) && connectorMappers.ContainsKey(query.ConnectorName))
                    {
                        query.ConnectorName = connectorMappers[query.ConnectorName];
                    }
                }
            }
        }
    }
}
