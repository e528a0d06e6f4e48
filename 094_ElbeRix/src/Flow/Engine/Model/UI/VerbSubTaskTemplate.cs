/*
 * Describes a sub-task that invokes another workflow version and stores that workflow's outputs in
 * a table variable. It holds a localized label, an icon, start mappings, localized pills, the
 * output variable's name and the output schema. Create resolves these for one language and builds
 * a runtime VerbSubTask. Pack and the packed-form constructor convert to and from
 * PackedVerbSubTaskTemplate, with the base-class data nested as the parent container. Properties
 * have private setters, so values are fixed once a constructor finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public class VerbSubTaskTemplate : SubTaskTemplate, ICanBePacked
	{
		public VerbSubTaskTemplate(LocalizedTemplateString text, Guid workflowVersion, string outputVariableName,
			WorkflowVariableCollection workflowOutputVariables, string iconString, bool allowMultipleInvokes,
			VariableMappingCollection startVariableMappings, IEnumerable<LocalizedTemplateString> pills)
			: base(text, workflowVersion, iconString, startVariableMappings)
		{
			OutputVariableName = outputVariableName;
			WorkflowOutputVariables = workflowOutputVariables;
			AllowMultipleInvokes = allowMultipleInvokes;
			Pills = pills;
		}

		/// <summary>
		/// Copied unchanged into the runtime VerbSubTask and into the packed form.
		/// </summary>
		public bool AllowMultipleInvokes { get; private set; }
		
		public IEnumerable<LocalizedTemplateString> Pills { get; private set; }
		public string OutputVariableName { get; private set; }
		public WorkflowVariableCollection WorkflowOutputVariables { get; private set; }

		/// <summary>
		/// Builds a new TableVariable on every call, named OutputVariableName, with columns taken
		/// from WorkflowOutputVariables.
		/// </summary>
		public WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
		{
			return new TableVariable(OutputVariableName, WorkflowOutputVariables);
		}

		/// <summary>
		/// The label is resolved against the trinkets and the language, while pills are only
		/// translated. The pill Select is deferred, so pills are translated when the VerbSubTask
		/// enumerates them.
		/// </summary>
		public override SubTask Create(ITrinketSpace trinkets, string languageCode)
		{
			return new VerbSubTask(Text.ResolveToString(trinkets, languageCode), IconString, WorkflowVersion, AllowMultipleInvokes,
				Pills.Select(p => p.GetTranslationOrDefault(languageCode)), WorkflowOutputVariables, OutputVariableName, StartVariableMappings);
		}

		/// <summary>
		/// Fields of this class go into PackedVerbSubTaskTemplate, and base.Pack supplies the
		/// parent container. The packed-form constructor reads the base data back from
		/// packed.Parent. Output variables are stored as a schema from VariableSchema.Create.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new Packed.PackedVerbSubTaskTemplate
			       	{
			       		AllowMultipleInvokes = AllowMultipleInvokes,
			       		OutputVariableName = OutputVariableName,
			       		WorkflowOutputVariables = VariableSchema.Create(WorkflowOutputVariables),
			       		Pills = Packer.PackMany(Pills.Cast<ICanBePacked>(), packingContext)
			       	}.WithParent(base.Pack(packingContext));
		}

		/// <summary>
		/// Each absent packed field gets a fallback, so unpacked objects never hold a null output
		/// name, schema or pill list.
		/// </summary>
		public VerbSubTaskTemplate(Packed.PackedVerbSubTaskTemplate packed, PackingContext context)
			: base(packed.Parent, context)
		{
			AllowMultipleInvokes = packed.AllowMultipleInvokes;
			// A missing name becomes a fresh short Guid, so unpacking the same nameless data twice
			// yields two different variable names.
			OutputVariableName = packed.OutputVariableName != null ? packed.OutputVariableName.Value : Guid.NewGuid().ToShortGuid();
			WorkflowOutputVariables = packed.WorkflowOutputVariables != null ? new WorkflowVariableCollection(VariableSchema.Parse(packed.WorkflowOutputVariables)) : WorkflowVariableCollection.Empty();
			Pills = packed.Pills != null ? Unpacker.UnpackMany<LocalizedTemplateString>(packed.Pills, context) : new List<LocalizedTemplateString>();
		}
	}
}
