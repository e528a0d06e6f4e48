/*
 * Runs a split step by creating, for each spawn connection, an instance of the target handover
 * step with its data flows. Each instance is wrapped as the start of a new track. If any instance
 * cannot be created, the first failure is returned and no track starts. Otherwise the current flow
 * continues along the optional continuation connection, or ends with a null transition, and the
 * new tracks are attached to either transition.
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
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	public class SplitStepInstance : WorkflowStepInstance, ICanBePacked, ITypeConvertable
	{
		public SplitStepInstance(SplitStep step) : base(step)
		{ }

		protected SplitStep SplitStep => (SplitStep) Step;

		internal override async Task<WorkflowTransitionOrFailure> Next(ITrinketSpace trinkets,
			IExecutionContext context, IReadOnlyExecutionNeighborhood neighborhood,
			IEnumerable<WorkflowStepInstance> trail, CreationType creationType, TimeMeasurement measurement)
		{
			List<ResultOrFailure<WorkflowTrackStart, WorkflowFailure>> tracksOrFailures = await SplitStep.SpawnConnections
				.SelectAsync(async c =>
				{
					// Only the first item of the returned pair is used; a failure is kept and
					// reported below.
					ResultOrFailure<WorkflowStepInstance, WorkflowFailure> instance = (await ((HandoverStep) c.Target)
						.CreateInstanceWithDataFlows(trinkets, context, creationType, null)).Item1;
					// Each track's trail is built from the current trail together with its new
					// instance, and a fresh Guid gives every track its own identifier.
					return instance.MapResult(i => new WorkflowTrackStart(trail.And(i), Guid.NewGuid()));
				});

			// A spawn target whose instance cannot be created, for example because a data node
			// fails, fails the split, and no track is started.
			ResultOrFailure<WorkflowTrackStart, WorkflowFailure> failed = tracksOrFailures.FirstOrDefault(t => t.IsFailure);
			if (failed != null)
				return failed.Failure;

			IEnumerable<WorkflowTrackStart> newTracks = tracksOrFailures.Select(t => t.Result).ToList();

			// With a continuation, this flow goes on after spawning; without one, only the spawned
			// tracks carry on.
			if (SplitStep.ContinuationConnectionOrNull != null)
				return WorkflowTransition.To(SplitStep.ContinuationConnectionOrNull.Target).WithNewTracks(newTracks);

			return WorkflowTransition.NullTransition().WithNewTracks(newTracks);
		}

		public override bool IsReversible => false;

		public new PackingContainer Pack(PackingContext packingContext)
		{
			return base.Pack(packingContext);
		}

		public SplitStepInstance(PackedWorkflowStepInstance packed, PackingContext context)
			: base(packed, context)
		{ }

		internal SplitStepInstance(WorkflowStepInstanceContainer container, PackingContext packingContext,
			WorkflowStep workflowStep)
			: base(container, packingContext, workflowStep)
		{ }
	}
}
