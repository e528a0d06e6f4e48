/*
 * Passes control to another set of roles at a handover step. Next does not call Output: it goes to
 * the connection target only when that target is an end step, and otherwise to a null transition.
 * In both cases it starts a new track from the trail and the execution identity. The roles are
 * copied at construction and packed as a list.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Exceptions;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using Assignment = ElbeRix.Flow.Engine.Model.Assignment;
using RecordTrinket = ElbeRix.Flow.Engine.Runtime.Data.RecordTrinket;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	public class HandoverStepInstance : SingleConnectionStepInstance, ICanBePacked
	{
		private readonly string[] roles;
		public HandoverStepInstance(HandoverStep step, IEnumerable<string> roles) 
			: base(step)
		{
			// Copying to an array means later changes to the passed sequence do not affect the
			// stored roles.
			this.roles = roles.ToArray();
		}
		public HandoverStep HandoverStep
		{
			get {
				return (HandoverStep) Step;
			}
		}
		public IEnumerable<string> Roles
		{
			get
			{
				return roles;
			}
		}
		public override bool KeepWhenDelivering
		{
			get
			{
				return true;
			}
		}
		internal override WorkflowTransitionOrFailure Next(ITrinketSpace trinkets, IExecutionContext context, IReadOnlyExecutionNeighborhood neighborhood, IEnumerable<WorkflowStepInstance> trail, TimeMeasurement measurement)
		{
			// A handover whose target is not an end step, or that has no connection, stops at a
			// null transition.
			if (HandoverStep.Connection != null && HandoverStep.Connection.Target is EndStep) {
				return WorkflowTransition.To(HandoverStep.Connection.Target).WithNewTrack(trail, context.ExecutionIdentity);
			}
			return WorkflowTransition.NullTransition().WithNewTrack(trail, context.ExecutionIdentity);
		}
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedHandoverStepInstance {
				Roles = Roles.ToList(),
			}.WithParent(base.Pack(packingContext));
		}
		public HandoverStepInstance(PackedHandoverStepInstance packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			// The packed roles are reached through Thing and copied to a fresh array.
			roles = packed.Roles.Thing.ToArray();
		}
	}
}
