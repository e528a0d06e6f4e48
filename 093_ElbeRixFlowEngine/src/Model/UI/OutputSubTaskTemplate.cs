/*
 * Abstract base for sub-task templates that run a workflow version and expose its results as a
 * table variable. Beyond the base sub-task data it holds the output variable name and the workflow
 * output variable schema that defines the table's columns. It also holds the pill and post-blurb
 * templates and the texts for the new and finished states. GetNamesOfUsedVariables collects
 * variable references from all of these after the base ones. Pack and the packed constructor
 * convert each member to and from its packed form, and the container constructor copies values
 * that are already converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public abstract class OutputSubTaskTemplate : SubTaskTemplate
	{
		public OutputSubTaskTemplate(LocalizedTemplateString text, Guid workflowVersion, string outputVariableName, WorkflowVariableCollection workflowOutputVariables, VariableMappingCollection startVariableMappings, string iconString, IEnumerable<LocalizedTemplateString> pills, IEnumerable<SubTaskItemBlurbTemplate> postBlurbTemplates, LocalizedTemplateString newTextTemplate, LocalizedTemplateString finishedSubTaskTextTemplate)
		  : base(text, workflowVersion, iconString, startVariableMappings)
		{
			this.OutputVariableName = outputVariableName;
			this.WorkflowOutputVariables = workflowOutputVariables;
			this.Pills = pills;
			this.PostBlurbTemplates = postBlurbTemplates;
			this.NewTextTemplate = newTextTemplate;
			this.FinishedSubTaskTextTemplate = finishedSubTaskTextTemplate;
		}

		public IEnumerable<LocalizedTemplateString> Pills { get; private set; }

		public IEnumerable<SubTaskItemBlurbTemplate> PostBlurbTemplates { get; private set; }

		public string OutputVariableName { get; private set; }

		public WorkflowVariableCollection WorkflowOutputVariables { get; private set; }

		public LocalizedTemplateString NewTextTemplate { get; private set; }

		public LocalizedTemplateString FinishedSubTaskTextTemplate { get; private set; }

		/// <summary>
		/// The result is a table variable whose columns come from WorkflowOutputVariables; the
		/// input collection is not used.
		/// </summary>
		public WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
		{
			return new TableVariable(this.OutputVariableName, this.WorkflowOutputVariables);
		}

		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			foreach (string item in base.GetNamesOfUsedVariables())
			{
				yield return item;
			}
			// A null Pills or PostBlurbTemplates collection counts as empty here, so it yields no
			// variable names.
			IEnumerable<string> pillVariableNames = (this.Pills?.SelectMany((LocalizedTemplateString p) => p.GetNamesOfUsedVariables()) ?? Enumerable.Empty<string>());
			foreach (string item in pillVariableNames)
			{
				yield return item;
			}
			IEnumerable<string> postBlurbVariableNames = (this.PostBlurbTemplates?.SelectMany((SubTaskItemBlurbTemplate p) => p.GetNamesOfUsedVariables()) ?? Enumerable.Empty<string>());
			foreach (string item in postBlurbVariableNames)
			{
				yield return item;
			}
			foreach (string item in this.NewTextTemplate.GetNamesOfUsedVariables())
			{
				yield return item;
			}
			foreach (string item in this.FinishedSubTaskTextTemplate.GetNamesOfUsedVariables())
			{
				yield return item;
			}
		}

		protected PackedOutputSubTaskTemplate Pack(PackingContext packingContext)
		{
			// The output variables are stored as a schema built by VariableSchema.Create.
			// Cast<ICanBePacked> throws InvalidCastException if any pill or blurb element does not
			// implement ICanBePacked.
			return new PackedOutputSubTaskTemplate
			{
				OutputVariableName = this.OutputVariableName,
				WorkflowOutputVariables = VariableSchema.Create(this.WorkflowOutputVariables),
				Pills = Packer.PackMany(this.Pills.Cast<ICanBePacked>(), packingContext),
				PostBlurbs = Packer.PackMany(this.PostBlurbTemplates.Cast<ICanBePacked>(), packingContext),
				NewTextTemplate = packingContext.Pack(this.NewTextTemplate),
				FinishedSubTaskTextTemplate = packingContext.Pack(this.FinishedSubTaskTextTemplate)
			}.WithParent(base.Pack(packingContext));
		}

		public OutputSubTaskTemplate(PackedOutputSubTaskTemplate packed, PackingContext context) : base(packed.Parent, context)
		{
			this.OutputVariableName = packed.OutputVariableName;
			// The schema string is parsed back and wrapped in a new WorkflowVariableCollection,
			// mirroring VariableSchema.Create in Pack; the packed PostBlurbs field maps to
			// PostBlurbTemplates.
			this.WorkflowOutputVariables = new WorkflowVariableCollection(VariableSchema.Parse(packed.WorkflowOutputVariables));
			this.Pills = Unpacker.UnpackMany<LocalizedTemplateString>(packed.Pills, context);
			this.PostBlurbTemplates = Unpacker.UnpackMany<SubTaskItemBlurbTemplate>(packed.PostBlurbs, context);
			this.NewTextTemplate = Unpacker.Unpack<LocalizedTemplateString>(packed.NewTextTemplate, context);
			this.FinishedSubTaskTextTemplate = Unpacker.Unpack<LocalizedTemplateString>(packed.FinishedSubTaskTextTemplate, context);
		}

		/// <summary>
		/// Copies members already converted by the type converter, with no unpacking step.
		/// </summary>
		protected OutputSubTaskTemplate(OutputSubTaskTemplateContainer container, PackingContext context) : base(container.Parent, context)
		{
			this.OutputVariableName = container.OutputVariableName;
			this.WorkflowOutputVariables = container.WorkflowOutputVariables;
			this.Pills = container.Pills;
			this.PostBlurbTemplates = container.PostBlurbs;
			this.NewTextTemplate = container.NewTextTemplate;
			this.FinishedSubTaskTextTemplate = container.FinishedSubTaskTextTemplate;
		}
	}
}
