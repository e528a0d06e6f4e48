/*
 * Runs one subworkflow per checklist row and gathers what those runs return. StartCheckItem does
 * one of two things. It resumes an item's recorded execution, or it starts a new one with the
 * start variable mappings plus the row under currentRowName, and then stores the new execution
 * identity on the item. When a child execution ends, ChildExecutionFinished finds the matching
 * item, or appends one if none matches. It marks that item completed, stores its result, resolves
 * the blurb templates, recomputes the pills and raises OnFinishedSubworkflow. Output and
 * UpdatePills both build a table from the completed items' results, with one column per workflow
 * output variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Exceptions;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	/// <summary>
	/// CheckListSubTask allows a subworkflow to be instantiated for each checklist element.
	/// When an instance finishes, blurbs are resolved that describe the outcome 
	/// of that subworkflow instance.
	/// The output of this subtask is a table with the returned variables of the completed subworkflows.
	/// </summary>
	public class CheckListSubTask : OutputSubTask, ICanBePacked
	{
		#region Private Fields

		/// <summary>
		/// Items in checklist order; completion, results and blurbs are held on each item rather
		/// than here. The constructors replace this list, while SetItems refills it in place.
		/// </summary>
		private readonly List<CheckListSubTaskErrand> items = new List<CheckListSubTaskErrand>();
		
		private bool allowAdd;
		/// <summary>
		/// Variable name under which each item's row is passed into its subworkflow; see
		/// StartCheckItem.
		/// </summary>
		private string currentRowName;
		
		/// <summary>
		/// Raised at the end of ChildExecutionFinished, after the item and the pills have been
		/// updated, with this subtask as sender.
		/// </summary>
		public EventHandler OnFinishedSubworkflow;

		#endregion

		#region Constructors

		public CheckListSubTask(string text,
			string iconString,
			IEnumerable<TemplateString> pillTemplates,
			string newText,
			Guid workflowVersion,
			WorkflowVariableCollection workflowOutputVariables,
			string outputVariableName,
			IEnumerable<BlurbTemplate> postBlurbTemplates,
			TemplateString finishedSubTaskTextTemplate,
			IEnumerable<CheckListSubTaskErrand> startItems,
			bool allowAdd,
			string currentRowName,
			VariableMappingCollection startVariableMappings)
			: base(text, 
					iconString, 
					pillTemplates, 
					workflowVersion,
					workflowOutputVariables, 
					outputVariableName, 
					startVariableMappings, 
					newText,
					finishedSubTaskTextTemplate, 
					postBlurbTemplates)
		{
			this.AllowAdd = allowAdd;
			// startItems is enumerated once here; a null sequence makes ToList throw.
			this.items = startItems.ToList();
			this.currentRowName = currentRowName;
		}

		#endregion

		#region Public Properties

		public IEnumerable<CheckListSubTaskErrand> Items
		{
			get { return this.items; }
		}

		/// <summary>
		/// Clears and refills the existing list, so the Items property keeps returning the same
		/// list object.
		/// </summary>
		internal void SetItems(IEnumerable<CheckListSubTaskErrand> items)
		{
			this.items.Clear();
			this.items.AddRange(items);
		}

		public override IEnumerable<Errand> Errands
		{
			get { return Items.Cast<Errand>(); }
		}

		public bool AllowAdd
		{
			get { return this.allowAdd; }
			private set { this.allowAdd = value; }
		}

		#endregion

		#region Public Methods
		
		/// <summary>
		/// Rows come only from completed items, in list order, and an item completed with a null
		/// result passes null to the reader. Example: five items with two completed give a two-row
		/// table whose columns are the output variable names.
		/// </summary>
		public override Trinket Output(ITrinketSpace trinkets, IExecutionContext context)
		{
			var tableReader = new RecordTrinketEnumerableReader(
				from i in this.items where i.IsCompleted select i.ResultOrNull,
				from v in WorkflowOutputVariables select v.Name);

			return context.TableFactory.CreateTableTrinket(tableReader, from v in WorkflowOutputVariables select v.Name);
		}

		public UserWorkflowExecution StartCheckItem(IWorkflowSupplier workflowSupplier, ICanCreateExecutionContexts contextCreator,
			ITrinketSpace trinketSpace, CheckListSubTaskErrand item)
		{
			UserWorkflowExecution subworkflow = null;

			// IsStarted means an execution identity was already recorded, so a second call for the
			// same item resumes that execution instead of starting another.
			if (item.IsStarted)
				// Resume the started subworkflow
				subworkflow = UserWorkflowExecution.Read(contextCreator.CreateExecutionContext(WorkflowVersion, item.ExecutionIdentity.Value, null, workflowSupplier));
			else
			{
				// Add the current checklist item as a variable in the dictionary, then start the 
				// workflow with that checklist item variable name and the trinket.

				var workflow = workflowSupplier.SupplyWorkflow(WorkflowVersion);
				// The row is added on top of the mapped start variables, so the new subworkflow
				// receives both.
				var td = StartVariableMappings.ToTrinketDictionary(trinketSpace);
				td.Add(this.currentRowName, item.RowTrinket);

				// Single throws unless the workflow has exactly one entry point, and the cast
				// throws if that entry point is not a UserEntryPoint.
				var entryPoint = (UserEntryPoint)workflow.EntryPoints.Single();
				subworkflow = new UserWorkflowExecution(entryPoint, contextCreator, td, null, workflowSupplier);
				// Recording the identity here is what makes later calls resume, and it lets
				// IsMyExecutionIdentity and ChildExecutionFinished find this item.
				item.ExecutionIdentity = subworkflow.Identity;
			}

			return subworkflow;
		}

		#endregion

		#region Overrides of SubTask Members

		protected override bool IsMyExecutionIdentity(Guid executionIdentity)
		{
			// Only started items have an identity to compare; anything else is left to the base
			// subtask.
			return this.Items.Where(i => i.IsStarted).Select(i => i.ExecutionIdentity).Contains(executionIdentity) ||
				base.IsMyExecutionIdentity(executionIdentity);
		}

		protected override void ChildExecutionFinished(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible)
		{
			// Unstarted items have a null identity, which never equals the Guid passed in.
			var subTaskErrand = items.FirstOrDefault(i => i.ExecutionIdentity == executionIdentity);

			// Added at run time
			if (subTaskErrand == null)
			{
				// The appended item starts with an empty row and no blurbs; its blurbs and result
				// are set below.
				subTaskErrand = new CheckListSubTaskErrand("new item", Enumerable.Empty<SubworkflowErrandBlurb>(), RecordTrinket.Empty, this);
				items.Add(subTaskErrand);
			}

			var trinkets_resulted_from_Subworkflow = resultOrNull != null
												  ? resultOrNull.ToDictionary()
												  : null;

			// Blurb templates are resolved against the subworkflow's results chained ahead of the
			// finished item's row values.
			var combinedTrinketSpace = new ChainedTrinketSpace(
										new TrinketDictionary(trinkets_resulted_from_Subworkflow),
										subTaskErrand.RowTrinket.ToTrinketSpace());

			// This Select is lazy; the templates are resolved when SetBlurbs copies the sequence
			// into a list.
			var blurbs = this.BlurbTemplates.Select(bt => new SubworkflowErrandBlurb(
					bt.Title.ResolveToString(combinedTrinketSpace),
					bt.Value.ResolveToString(combinedTrinketSpace)));

			// Must be set before UpdatePills, which counts only completed items; otherwise this
			// result would be missing from the pills.
			subTaskErrand.IsCompleted = true;
			subTaskErrand.SetResult(resultOrNull);
			subTaskErrand.SetBlurbs(blurbs);
			UpdatePills();
			
			// Fire an event so that the notifier can create a notification
			if (OnFinishedSubworkflow != null)	
				OnFinishedSubworkflow(this, EventArgs.Empty);
		}

		/// <summary>
		/// Recomputes the pill texts by resolving every pill template against a space that holds
		/// only the output table, bound under OutputVariableName.
		/// </summary>
		private void UpdatePills()
		{

			// Each completed item's result is turned into a dictionary; a completed item with no
			// result adds an empty row, so counts match the completed items.
			var tables = Items.Where(i => i.IsCompleted).Select(i => (i.ResultOrNull ?? RecordTrinket.Empty).ToDictionary()).ToList();
			// Example: four items, three of them completed and one of those with a null result,
			// give a three-row table with one empty row.
			var tableDataProvider = new MemoryTableTrinketDataProvider(tables, from x in this.WorkflowOutputVariables select x.Name);
			var outputTable = new TableTrinket(tableDataProvider);

			var combinedTrinketSpace = new TrinketDictionary { 
					{ this.OutputVariableName, outputTable } };

			Pills = PillTemplates.Select(pt => pt.ResolveToString(combinedTrinketSpace));
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Packs this subtask's own fields and attaches the base subtask's packed data as the
		/// parent.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedCheckListSubTask
				   {
					   Items = Packer.PackMany(Items.Cast<ICanBePacked>(), packingContext),
					   AllowAdd = AllowAdd,
					   CurrentRowName = currentRowName
				   }.WithParent(base.Pack(packingContext));
		}

		public CheckListSubTask(PackedCheckListSubTask packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			// Errand's unpacking constructor takes its parent from
			// packingContext.Peek<OutputSubTask>(), and this subtask is passed to UnpackMany along
			// with the items.
			this.items = Unpacker.UnpackMany<CheckListSubTaskErrand, OutputSubTask>(packed.Items, packingContext, this).ToList();
			this.AllowAdd = packed.AllowAdd;
			this.currentRowName = packed.CurrentRowName;
		}

		#endregion
	}
}
