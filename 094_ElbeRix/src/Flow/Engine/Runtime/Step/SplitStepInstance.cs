/*
 * Forks execution. For each spawn connection, it creates an instance of the target handover step
 * and starts a new track. Each new track's trail is the current trail plus that instance, and it
 * gets a fresh Guid. The current track moves on to the continuation target if one exists;
 * otherwise it ends with a null transition that still carries the new tracks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.Step {
    using ElbeRix.Flow.Engine.Context;

	public class SplitStepInstance : WorkflowStepInstance, ICanBePacked {
		public SplitStepInstance(SplitStep step)
			: base(step) {
		}
		protected SplitStep SplitStep {
			get { return (SplitStep)Step; }
		}

		internal override WorkflowTransitionOrFailure Next(ITrinketSpace trinkets, IExecutionContext context, IReadOnlyExecutionNeighborhood neighborhood, IEnumerable<WorkflowStepInstance> trail, TimeMeasurement measurement) {
			// Deferred query: instances and Guids are created each time targets is enumerated. The
			// cast throws if a spawn target is not a HandoverStep.
			var targets = SplitStep.SpawnConnections.Select(c => new WorkflowTrackStart(trail.And(((HandoverStep)c.Target).CreateInstance(trinkets, context)), Guid.NewGuid()));
			if(SplitStep.ContinuationConnectionOrNull != null)
				return WorkflowTransition.To(SplitStep.ContinuationConnectionOrNull.Target).WithNewTracks(targets);
			else return WorkflowTransition.NullTransition().WithNewTracks(targets);
		}

		/// <summary>
		/// Hides the base Pack and makes it public; only the base state is packed.
		/// </summary>
		public new PackingContainer Pack(PackingContext packingContext) {
			return base.Pack(packingContext);
		}

		#region Serialization support
		#pragma warning disable 618
		public SplitStepInstance(PackedWorkflowStepInstance packed, PackingContext context)
			: base(packed, context) {
		}
		#pragma warning restore
		#endregion
	}
}
