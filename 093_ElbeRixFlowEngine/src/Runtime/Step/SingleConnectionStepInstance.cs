/*
 * Provides the base run-time behavior for steps with at most one outgoing connection. Next asks
 * the overridable Output hook for named trinkets and stops with its failure if there is one.
 * Otherwise it moves to the connection target, carrying those trinkets as a dictionary. Subclasses
 * supply data by overriding Output, and the base version supplies none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	public abstract class SingleConnectionStepInstance : WorkflowStepInstance
	{
		protected SingleConnectionStepInstance(SingleConnectionStep step)
			: base(step)
		{ }

		public new SingleConnectionStep Step => (SingleConnectionStep) base.Step;

		internal override async Task<WorkflowTransitionOrFailure> Next(ITrinketSpace trinkets,
			IExecutionContext context, IReadOnlyExecutionNeighborhood neighborhood,
			IEnumerable<WorkflowStepInstance> trail, CreationType creationType, TimeMeasurement measurement)
		{
			measurement.LogContextDebug("SingleConnectionStepInstance -> Next.");
			ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure> outputOrFailure = await Output(trinkets,
				context, creationType, measurement);
			if (outputOrFailure.IsFailure)
				return outputOrFailure.Failure;

			// Names become dictionary keys, so two trinkets with the same name make ToDictionary
			// throw an ArgumentException instead of returning a transition.
			Dictionary<string, Trinket> output =
				outputOrFailure.Result.ToDictionary(x => x.Name, x => x.Trinket);

			// When there is no connection, the target is null, so the transition still carries the
			// output but names no next step.
			return new WorkflowTransition(Step.Connection?.Target, output);
		}

		protected virtual Task<ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>> Output(
			ITrinketSpace trinkets,
			IExecutionContext context, CreationType creationType, TimeMeasurement measurement)
		{
			// This default is for steps that produce nothing: a successful, empty result.
			return Task.FromResult(new ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>(Enumerable.Empty<NamedTrinket>()));
		}

		internal SingleConnectionStepInstance(WorkflowStepInstanceContainer container,
			PackingContext packingContext, WorkflowStep workflowStep)
			: base(container, packingContext, workflowStep)
		{ }

		protected SingleConnectionStepInstance(PackedWorkflowStepInstance packed, PackingContext packingContext) : base(packed, packingContext)
		{ }
	}
}
