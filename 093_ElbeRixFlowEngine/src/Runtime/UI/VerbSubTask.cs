/*
 * Represents a sub-task that launches a child workflow and collects each finished run's result
 * record. Create builds the object and then computes pill strings, while MergeFrom,
 * ChildExecutionFinished and the unpacking paths keep resultTrinkets, Invoked and Pills in step.
 * UpdatePills turns the collected records into a table named by OutputVariableName and resolves
 * every pill template against it. Output exposes the same records as a table trinket. Pack and the
 * two unpacking constructors persist the templates, computed pills, output schema, invocation
 * state and results.
 */
using Newtonsoft.Json;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	public class VerbSubTask : SubTask, ICanBePacked, ITypeConvertable
	{
		private List<string> pills;

		/// <summary>
		/// Pill computation needs an await, so construction goes through this factory. A fresh item
		/// has no results yet, so UpdatePills returns early and Pills stays empty.
		/// </summary>
		public static async Task<VerbSubTask> Create(string text, string iconString, Guid workflowVersion, bool allowMultipleInvokes, IEnumerable<TemplateString> pillTemplates, WorkflowVariableCollection workflowOutputVariables, string outputVariableName, VariableMappingCollection startVariableMappings)
		{
			VerbSubTask verb = new VerbSubTask(text, iconString, workflowVersion, allowMultipleInvokes, pillTemplates, workflowOutputVariables, outputVariableName, startVariableMappings);
			await verb.UpdatePills();
			return verb;
		}
		
		private VerbSubTask(string text, string iconString, Guid workflowVersion, bool allowMultipleInvokes, IEnumerable<TemplateString> pillTemplates, WorkflowVariableCollection workflowOutputVariables, string outputVariableName, VariableMappingCollection startVariableMappings)
			: base(text, iconString, workflowVersion, startVariableMappings)
		{
			OutputVariableName = outputVariableName;
			PillTemplates = pillTemplates;
			WorkflowOutputVariables = workflowOutputVariables;
			AllowMultipleInvokes = allowMultipleInvokes;
			Pills = new List<string>();
		}

		/// <summary>
		/// Carries over the invocation state and started executions, then appends the predecessor's
		/// results after any this item already holds before recomputing pills from the combined
		/// list. A predecessor of another type leaves this item unchanged.
		/// </summary>
		public override async Task MergeFrom(SubTask predecessor)
		{
			if (predecessor is VerbSubTask predecessorVerb)
			{
				Invoked = predecessorVerb.Invoked;
				startedExecutionIds = predecessorVerb.StartedExecutionIds.ToList();
				resultTrinkets.AddRange(predecessorVerb.ResultTrinkets);

				await UpdatePills();
			}
		}

		/// <summary>
		/// True until the first child run finishes, and always true when repeat runs are allowed.
		/// </summary>
		public bool CanRunSubTask => AllowMultipleInvokes || !Invoked;

		public IEnumerable<TemplateString> PillTemplates { get; private set; }

		public IReadOnlyCollection<string> Pills
		{
			get => pills;
			// The setter copies the incoming sequence, so later changes to the caller's collection
			// never reach Pills; a null value throws.
			set => pills = value.ToList();
		}

		public bool AllowMultipleInvokes { get; }

		public bool Invoked { get; private set; }

		/// <summary>
		/// Only ever appended to, except when the unpacking constructors replace it.
		/// </summary>
		private readonly List<RecordTrinket> resultTrinkets = new List<RecordTrinket>();
		public IEnumerable<RecordTrinket> ResultTrinkets => resultTrinkets;

		public WorkflowVariableCollection WorkflowOutputVariables { get; private set; }

		public string OutputVariableName { get; private set; }

		public EventHandler OnFinishedSubworkflow { get; set; }

		protected override async Task ChildExecutionFinished(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible)
		{
			// A run without a result record still counts as an invocation but adds no row.
			if (resultOrNull != null)
			{
				resultTrinkets.Add(resultOrNull);
			}
			Invoked = true;
			// Pills are refreshed before the event fires, so handlers see the current Pills.
			await UpdatePills();
			OnFinishedSubworkflow?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Produces a Trinket containing the final state of the variables specified as output parameters..
		/// </summary>
		public ValueTask<TableTrinket> Output(ITrinketSpace trinkets, Context.IExecutionContext context)
		{
			// Reads the collected records with the output variable names as columns, and the table
			// factory builds the output table from that reader.
			var reader = new RecordTrinketEnumerableReader(resultTrinkets, WorkflowOutputVariables.Select(v => v.Name));
			return context.TableFactory.CreateTableTrinket(reader, WorkflowOutputVariables.Select(v => v.Name));
		}

		private async Task UpdatePills()
		{
			// With no results, Pills keeps whatever it already held, such as strings restored from
			// packed data.
			if (!resultTrinkets.Any())
			{
				return;
			}
			var results = resultTrinkets.Select(r => r.ToDictionary()).ToList();
			// For example, two results and output variables "Total" and "Name" give a two-row
			// table with those two columns.
			var resultsTableProvider = new MemoryTableTrinketDataProvider(results, WorkflowOutputVariables.Select(v => v.Name));
			var resultTrinket = new TableTrinket(resultsTableProvider);
			// Binding the table under OutputVariableName lets the pill templates refer to it by
			// that name.
			var trinkets = new TrinketDictionary {{OutputVariableName, resultTrinket}};

			// must first load these values into a temporary array, and use them to update the Pills property
			//	because this function can be called while GetSubTaskActions still has a reference to this.Pills
			var pls = await PillTemplates.SelectAsyncValue(pt => pt.ResolveToString(trinkets));
			Pills = pls.ToList();
		}

		#region Packing and Unpacking

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedVerbSubTask
			{
				PillTemplates = Packer.PackMany(PillTemplates.Cast<ICanBePacked>(), packingContext),
				Pills = Pills.ToList(),
				WorkflowOutputVariables = VariableSchema.Create(WorkflowOutputVariables),
				OutputVariableName = OutputVariableName,
				AllowMultipleInvokes = AllowMultipleInvokes,
				Invoked = Invoked,
				ResultTrinkets = Packer.PackMany(resultTrinkets.Cast<ICanBePacked>(), packingContext)
			}.WithParent(base.Pack(packingContext));
		}

		public VerbSubTask(PackedVerbSubTask packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			PillTemplates = packed.PillTemplates != null
				? Unpacker.UnpackMany<TemplateString>(packed.PillTemplates, packingContext)
				: new List<TemplateString>();

			// Pills are restored as packed rather than recomputed, since this constructor never
			// calls UpdatePills.
			Pills = packed.Pills != null ? packed.Pills.Thing : new List<string>();

			WorkflowOutputVariables = packed.WorkflowOutputVariables != null
				? new WorkflowVariableCollection(VariableSchema.Parse(packed.WorkflowOutputVariables))
				: WorkflowVariableCollection.Empty();

			// The null check writes an empty name back into the packed object before its Value is
			// read.
			if (packed.OutputVariableName == null) // backwards compatibility
			{
				packed.OutputVariableName = string.Empty;
			}
			// An empty or missing name is replaced by a new short GUID, so each such unpack gets a
			// different name.
			OutputVariableName = !string.IsNullOrEmpty(packed.OutputVariableName.Value) ? packed.OutputVariableName.Value : Guid.NewGuid().ToShortGuid();

			AllowMultipleInvokes = packed.AllowMultipleInvokes;
			Invoked = packed.Invoked;

			// Older packed data may lack ResultTrinkets, like the other packed fields.
			resultTrinkets = packed.ResultTrinkets != null
				? Unpacker.UnpackMany<RecordTrinket>(packed.ResultTrinkets, packingContext).ToList()
				: new List<RecordTrinket>();
		}

		internal VerbSubTask(VerbSubTaskContainer container, PackingContext context) : base(container.Parent, context)
		{
			PillTemplates = container.PillTemplates;
			// Pills and results are copied into new lists, while the templates and output
			// variables are shared with the container.
			Pills = container.Pills.ToList();
			WorkflowOutputVariables = container.WorkflowOutputVariables;
			OutputVariableName = container.OutputVariableName;
			AllowMultipleInvokes = container.AllowMultipleInvokes;
			Invoked = container.Invoked;
			resultTrinkets = container.ResultTrinkets.ToList();
		}
		#endregion
	}
}
