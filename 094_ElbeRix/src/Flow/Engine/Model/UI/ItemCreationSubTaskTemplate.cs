/*
 * Defines the template for a sub-task whose runtime form is an ItemCreationSubTask, adding no
 * state of its own beyond OutputSubTaskTemplate. Create resolves the text templates for one
 * language and passes the remaining settings through unchanged. Packing wraps the base packed form
 * in an empty PackedItemCreationSubTaskTemplate, and the packed constructor reads back only that
 * parent.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime.UI;
using System;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI {
	public class ItemCreationSubTaskTemplate : OutputSubTaskTemplate, ICanBePacked {
		#region Constructors
		public ItemCreationSubTaskTemplate (LocalizedTemplateString text, IEnumerable<LocalizedTemplateString> pills, Guid workflowVersion, string outputVariableName, WorkflowVariableCollection workflowOutputVariables, VariableMappingCollection startVariableMappings, string iconString, LocalizedTemplateString newTextTemplate, LocalizedTemplateString finishedSubTaskTextTemplate, IEnumerable<SubTaskItemBlurbTemplate> postBlurbTemplates)
		: base (text, workflowVersion, outputVariableName, workflowOutputVariables, startVariableMappings, iconString, pills, postBlurbTemplates, newTextTemplate, finishedSubTaskTextTemplate) {}
		#endregion
		public override SubTask Create(ITrinketSpace trinkets, string languageCode) {
		  // Text and NewTextTemplate are resolved against trinkets, so their placeholders are
		  // filled in, while the pills and FinishedSubTaskTextTemplate only pick the translation
		  // for languageCode and are not resolved.
		  return new ItemCreationSubTask(Text.ResolveToString(trinkets, languageCode), IconString, Pills.Select (p => p.GetTranslationOrDefault (languageCode)), NewTextTemplate.ResolveToString (trinkets, languageCode), WorkflowVersion, WorkflowOutputVariables, OutputVariableName, this.PostBlurbTemplates.ToBlurbRuntimeList(languageCode), FinishedSubTaskTextTemplate.GetTranslationOrDefault (languageCode), StartVariableMappings);
		}

		#region Packing
		public PackingContainer Pack(PackingContext packingContext) {
	  	return new PackedItemCreationSubTaskTemplate().WithParent(base.Pack(packingContext));
		}

		public ItemCreationSubTaskTemplate(PackedItemCreationSubTaskTemplate packed, PackingContext context) : base(packed.Parent, context) { }
		#endregion
	}

}
