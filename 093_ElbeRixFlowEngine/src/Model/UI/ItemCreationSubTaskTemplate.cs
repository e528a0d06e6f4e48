/*
 * Describes a subtask that, at Create time, turns its localized texts into a runtime
 * ItemCreationSubTask for one language. It hands over the workflow version, output variables,
 * start mappings and reload merge strategy unchanged. Packing adds nothing of its own and relies
 * on the output subtask base data.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI {
    public class ItemCreationSubTaskTemplate : OutputSubTaskTemplate, ICanBePacked, ITypeConvertable {
        public ItemCreationSubTaskTemplate(LocalizedTemplateString text, IEnumerable<LocalizedTemplateString> pills, Guid workflowVersion,
            string outputVariableName, WorkflowVariableCollection workflowOutputVariables,
            VariableMappingCollection startVariableMappings, string iconString,
            LocalizedTemplateString newTextTemplate,
            LocalizedTemplateString finishedSubTaskTextTemplate, IEnumerable<SubTaskItemBlurbTemplate> postBlurbTemplates,
            ReloadMergeStrategy reloadMergeStrategy) :
            base(text, workflowVersion, outputVariableName, workflowOutputVariables, startVariableMappings, iconString, pills, postBlurbTemplates, newTextTemplate, finishedSubTaskTextTemplate) {

            ReloadMergeStrategy = reloadMergeStrategy;
        }

        /// <summary>
        /// Only the main text and the new-text template are fully resolved against trinkets; the
        /// pills and the finished text are only picked in the requested language and stay
        /// templates.
        /// </summary>
        public override async Task<SubTask> Create(ITrinketSpace trinkets, string languageCode) {
            string resolvedText = await Text.ResolveToString(trinkets, languageCode);
            // The icon string is passed through unchanged, with no template resolution.
            string resolvedIconString = IconString;
            // Select is lazy, so each pill's translation is looked up when the sequence is
            // enumerated, not during this call.
            IEnumerable<TemplateString> resolvedPills = Pills.Select(p => p.GetTranslationOrDefault(languageCode));
            var resolvedNewTextTemplate = await NewTextTemplate.ResolveToString(trinkets, languageCode);

            return new ItemCreationSubTask(resolvedText, resolvedIconString, resolvedPills, resolvedNewTextTemplate, 
                WorkflowVersion, WorkflowOutputVariables, OutputVariableName, 
                PostBlurbTemplates.ToBlurbRuntimeList(languageCode), FinishedSubTaskTextTemplate.GetTranslationOrDefault(languageCode), 
                StartVariableMappings, ReloadMergeStrategy);
        }

        public ReloadMergeStrategy ReloadMergeStrategy { get; }

        public PackingContainer Pack(PackingContext packingContext)
            => new PackedItemCreationSubTaskTemplate().WithParent(base.Pack(packingContext));

        public ItemCreationSubTaskTemplate(PackedItemCreationSubTaskTemplate packed, PackingContext context) : base(packed.Parent, context) {
        }

        /// <summary>
        /// Copies the reload merge strategy from the container after the base restores the shared
        /// subtask data.
        /// </summary>
        internal ItemCreationSubTaskTemplate(ItemCreationSubTaskTemplateContainer container, PackingContext context) : base(container.Parent, context) {
            ReloadMergeStrategy = container.ReloadMergeStrategy;
        }
    }
}
