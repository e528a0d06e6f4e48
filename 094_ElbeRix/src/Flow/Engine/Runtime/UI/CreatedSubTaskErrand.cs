/*
 * Errand tied to one subworkflow execution that has already run, with a removable flag and that
 * execution's identity. Revert reopens the execution and steps it back from its end to the user
 * step just before it, then returns the execution to the caller.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	public class CreatedSubTaskErrand : Errand, ICanBePacked
	{
		#region Private Fields

		private bool isRemovable;
		private Guid executionIdentity;

		#endregion

		#region Constructors

		/// <summary>
		/// Unlike the checklist errand, this errand receives its result and blurbs at construction.
		/// </summary>
		public CreatedSubTaskErrand(string text, RecordTrinket result, IEnumerable<SubworkflowErrandBlurb> blurbs, bool isRemovable, Guid executionIdentity, OutputSubTask parent)
			: base(text, result, blurbs, parent)
		{
			this.IsRemovable = isRemovable;
			this.ExecutionIdentity = executionIdentity;
		}

		#endregion

		#region Public Properties

		public bool IsRemovable
		{
			get { return this.isRemovable; }
			private set { this.isRemovable = value; }
		}

		public Guid ExecutionIdentity
		{
			get { return this.executionIdentity; }
			private set { this.executionIdentity = value; }
		}

		#endregion

		/// <summary>
		/// Preconditions: the execution must be in an End state whose previous state is a user
		/// step. Otherwise InvalidOperationException is thrown before anything is moved.
		/// </summary>
		public UserWorkflowExecution Revert(IWorkflowSupplier workflowSupplier, ICanCreateExecutionContexts contextCreator)
		{
			// The context is built from the parent subtask's workflow version and this errand's
			// execution identity, so the parent must be set.
			IExecutionContext context = contextCreator.CreateExecutionContext(this.ParentSubTask.WorkflowVersion, this.ExecutionIdentity, null, workflowSupplier);
			var executionToRevert = UserWorkflowExecution.Read(context);

			if (!executionToRevert.State.IsEnd()) 
				throw new InvalidOperationException("Expected the execution state to be an End state.");
			if (!executionToRevert.State.PreviousState.IsUser()) 
				throw new InvalidOperationException("No user step to move back to.");

			// Moves back to the user step instance recorded in the previous state.
			executionToRevert.MoveBack(executionToRevert.State.PreviousState.AsUser().UserStepInstance);
			return executionToRevert;
		}

		#region Serialization

		/// <summary>
		/// The identity is packed as a Guid, whereas CheckListSubTaskErrand packs its nullable
		/// identity as a string.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedCreatedSubTaskErrand
						 {
							 IsRemovable = IsRemovable,
							 ExecutionIdentity = ExecutionIdentity
						 }.WithParent(base.Pack(packingContext));
		}

		public CreatedSubTaskErrand(PackedCreatedSubTaskErrand packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			this.IsRemovable = packed.IsRemovable;
			this.ExecutionIdentity = packed.ExecutionIdentity;
		}

		#endregion
	}
}
