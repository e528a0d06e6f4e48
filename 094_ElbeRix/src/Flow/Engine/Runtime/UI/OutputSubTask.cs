/*
 * Abstract base for subtasks that run subworkflows for their errands and present the results. It
 * stores the templates and names that derived types share. These are the pill templates and
 * resolved pill texts, the schema of the subworkflow's output variables, the variable name under
 * which the output is exposed, the blurb templates, a finished-text template and the new-item
 * text. Derived types supply Errands and Output, and CheckListSubTask assigns Pills as results
 * arrive. Packing turns the variable schema into a string, which unpacking reads back with
 * VariableSchema.Parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	/// <summary>
	/// Task that executes other subworkflows for its errands.
	/// </summary>
	public abstract class OutputSubTask : SubTask
	{
		#region Private Fields

		/// <summary>
		/// Kept as the sequence passed in, whereas Pills is copied into a list.
		/// </summary>
		private IEnumerable<TemplateString> pillTemplates;
		/// <summary>
		/// Starts empty, so Pills stays empty until a derived type assigns it.
		/// </summary>
		private List<string> pills;
		/// <summary>
		/// Defines the columns of output tables, one per variable name, in collection order.
		/// </summary>
		private WorkflowVariableCollection workflowOutputVariables;
		private string outputVariableName;
		private IEnumerable<BlurbTemplate> blurbTemplates;
		private TemplateString finishedSubTaskTextTemplate;
		private string newText;

		#endregion

		#region Public Properties

		/// <summary>
		/// Entries for the subworkflow runs this subtask tracks; CheckListSubTask returns its
		/// checklist items here.
		/// </summary>
		public abstract IEnumerable<Errand> Errands { get; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Builds the value this subtask contributes as output; CheckListSubTask returns a table of
		/// completed results.
		/// </summary>
		public abstract Trinket Output(ITrinketSpace trinkets, IExecutionContext context);

		#endregion

		#region Constructors

		public OutputSubTask(string text, string iconString, IEnumerable<TemplateString> pillTemplates, Guid workflowVersion, WorkflowVariableCollection workflowOutputVariables, string outputVariableName, VariableMappingCollection startVariableMappings, string newText, TemplateString finishedSubTaskTextTemplate, IEnumerable<BlurbTemplate> blurbTemplates)
			: base(text, iconString, workflowVersion, startVariableMappings)
		{
			this.PillTemplates = pillTemplates;
			this.pills = new List<string>();
			this.WorkflowOutputVariables = workflowOutputVariables;
			this.OutputVariableName = outputVariableName;
			this.NewText = newText;
			this.FinishedSubTaskTextTemplate = finishedSubTaskTextTemplate;
			this.BlurbTemplates = blurbTemplates;
		}

		#endregion

		#region Protected Properties

		protected IEnumerable<TemplateString> PillTemplates
		{
			get { return this.pillTemplates; }
			private set { this.pillTemplates = value; }
		}

		#endregion

		#region Public Properties

		public IEnumerable<string> Pills
		{
			get { return this.pills; }
			// The setter copies the sequence, so a lazy Select such as the one in UpdatePills
			// resolves each template once here; a null value makes ToList throw.
			set { this.pills = value.ToList(); }
		}

		public WorkflowVariableCollection WorkflowOutputVariables
		{
			get { return this.workflowOutputVariables; }
			private set { this.workflowOutputVariables = value; }
		}

		public string OutputVariableName
		{
			get { return this.outputVariableName; }
			private set { this.outputVariableName = value; }
		}
		
		protected IEnumerable<BlurbTemplate> BlurbTemplates
		{
			get { return this.blurbTemplates; }
			private set { this.blurbTemplates = value; }
		}
		
		protected TemplateString FinishedSubTaskTextTemplate
		{
			get { return this.finishedSubTaskTextTemplate; }
			private set { this.finishedSubTaskTextTemplate = value; }
		}
		
		public string NewText
		{
			get { return this.newText; }
			private set { this.newText = value; }
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Stores the resolved pills as plain strings alongside the templates, and the base
		/// subtask's packed data becomes the parent.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedOutputSubTask
				   {
					   PillTemplates = Packer.PackMany(PillTemplates.Cast<ICanBePacked>(), packingContext),
					   Pills = Pills.ToList(),
					   WorkflowOutputVariables = VariableSchema.Create(WorkflowOutputVariables),
					   OutputVariableName = OutputVariableName,
					   BlurbTemplates = Packer.PackMany(BlurbTemplates.Cast<ICanBePacked>(), packingContext),
					   FinishedSubTaskTextTemplate  = packingContext.Pack(FinishedSubTaskTextTemplate),
					   NewText = NewText
				   }.WithParent(base.Pack(packingContext));
		}

		public OutputSubTask(PackedOutputSubTask packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			PillTemplates = Unpacker.UnpackMany<TemplateString>(packed.PillTemplates, packingContext);
			// Restores the pill texts exactly as packed rather than resolving the templates again.
			Pills = packed.Pills.Thing;
			// The schema was packed with VariableSchema.Create; here it is cast to a string before
			// parsing.
			WorkflowOutputVariables = new WorkflowVariableCollection(VariableSchema.Parse((string)packed.WorkflowOutputVariables));
			OutputVariableName = packed.OutputVariableName;
			BlurbTemplates = Unpacker.UnpackMany<BlurbTemplate>(packed.BlurbTemplates, packingContext);
			FinishedSubTaskTextTemplate = packingContext.Unpack<TemplateString>(packed.FinishedSubTaskTextTemplate);
			NewText = packed.NewText;
		}

		#endregion
	}
}
