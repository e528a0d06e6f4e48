using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Engine.Runtime.Machine
{
	/// <summary>Execution of a <see cref="Workflow"/>.</summary>
	public class MachineWorkflowExecution
	{
		private readonly Context.IExecutionContext context;
		private readonly IExecutionNeighborhood neighborhood;
		private readonly Stack<TrinketDictionary> workflowTrinketStack = new Stack<TrinketDictionary>();
		private readonly RestingState startState;
		private readonly Workflow workflow;

		/// <summary>Create a new execution.</summary>
		/// <param name="workflow">The workflow to be executed.</param>
		/// <param name="context">The execution context under which it is being run.</param>
		/// <param name="neighborhood">The environment the workflow is executed in.</param>
		/// <param name="input">Input values for the workflow.</param>
		public MachineWorkflowExecution(Workflow workflow, Context.IExecutionContext context, IExecutionNeighborhood neighborhood, ITrinketSpace input)
		{
			this.workflow = workflow;
			// Only the first user entry point is checked for a parameterless start; any later one
			// is ignored.
			var start = workflow.EntryPoints.OfType<UserEntryPoint>().FirstOrDefault();
			if (start != null && start.AllowParameterlessStart)
			{
				// Parameterless start: start parameters become empty trinkets chained behind the
				// given input, so a missing parameter still resolves and supplied values stay in
				// front.
				input = new ChainedTrinketSpace(input, start.StartParameters.ToEmptyTrinkets());
			}
			// The start state always uses the first entry point, which need not be the user entry
			// point checked above; an empty EntryPoints list throws here.
			this.startState = InitialRestingState.Create(context.ExecutionIdentity, workflow.EntryPoints.First(), input, context);
			this.context = context;
			this.neighborhood = neighborhood;
		}

		/// <summary>Create a new execution, picking up an existing one.</summary>
		/// <param name="execution">The existing execution.</param>
		/// <param name="context">The execution context under which it is being run.</param>
		/// <param name="neighborhood">The environment the workflow is executed in.</param>
		public MachineWorkflowExecution(DeliverableWorkflowExecution execution, Context.IExecutionContext context, IExecutionNeighborhood neighborhood)
		{
			this.startState = PickupRestingState.Create(execution, context, execution.Trinkets);
			this.context = context;
			this.neighborhood = neighborhood;

			// Unlike a fresh start, no start parameters are added; the resumed state uses the
			// trinkets already stored in the execution.
			this.workflow = execution.Workflow;
		}

		/// <summary>Run the execution.</summary>
		/// <param name="measurement">The object to collect time measurements in.</param>
		/// <returns>The results of the execution, if any.</returns>
		public RecordTrinket Run(TimeMeasurement measurement)
		{
			// The public properties are collected and then dropped, because the out parameter must
			// still be passed.
			var d = new Dictionary<string, string>();
			return Run(measurement, out d);
		}

		/// <summary>Run the execution.</summary>
		/// <param name="measurement">The object to collect time measurements in.</param>
		/// <param name="publicProperties">Will be filled with the public properties found at the end state.</param>
		/// <returns>The results of the execution, if any.</returns>
		public RecordTrinket Run(TimeMeasurement measurement, out Dictionary<string, string> publicProperties)
		{
			// The start state is passed both as the starting point and as the last argument, and
			// its last step instance is used as the previous step.
			var walk = new Walk(context.ExecutionIdentity, startState, startState.LastStepInstance, context, startState);
			// Runs synchronously until the walk stops continuing; nothing here limits the number
			// of steps.
			while (walk.Status == Walk.WalkStatus.Continuing)
			{
				walk.Next(this.neighborhood, measurement);
			}

			if (walk.Status == Walk.WalkStatus.Arrived)
			{
				var publicPropertiesTrinketSpace =
					this.workflow.ResolvePublicProperties(walk.CurrentTrinkets);
				// Each property value is turned into text through its native type; a null native
				// value throws here.
				publicProperties = publicPropertiesTrinketSpace.Names.ToDictionary(n => n, n => publicPropertiesTrinketSpace.Read(n).ToNativeType().ToString());

				// Return value is optional
				if (walk.ArrivalState.IsEnd())
				{
					// A walk can arrive at a state that is not an end, such as a resting state,
					// which has no result.
					return walk.ArrivalState.AsEnd().ResultOrNull;
				}
				return null;
			}
			else if (walk.Status == Walk.WalkStatus.Failure)
			{
				// The out parameter is unset when this throws, so callers must not rely on it
				// after a failure.
				throw new MachineWorkflowFailureException(walk.Failure);
			}

			throw new InvalidOperationException("Unexpected walk status.");
		}
	}
}
