/*
 * Represents a paused execution whose trail ends on a user step instance, from which the run can
 * continue once the user acts. The constructor rejects any other trail, so the cast in
 * UserStepInstance holds afterwards. WalkToNextRestingState starts a Walk from that user step, and
 * IsFinal reports whether the step has anywhere left to go. Packing reuses the base resting-state
 * packing, and unpacking reads the workflow from the packing context.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Flow.Engine.Runtime.State.Packed;

namespace ElbeRix.Flow.Engine.Runtime.State
{
	public class UserStepRestingState : RestingState, IAmContinuable, ICanBePacked
	{
		public UserStepRestingState(Guid executionIdentifier, ITrinketSpace trinkets, IEnumerable<WorkflowStepInstance> trail, Storable<RestingState> previous) 
			: base(executionIdentifier, trinkets, trail, previous)
		{
			// Checks the base's Trail rather than the parameter. An empty trail gives null from
			// LastOrDefault, and the type test fails on null, so an empty trail throws as well.
			if (!(Trail.LastOrDefault() is UserStepInstance)) {
				throw new ArgumentException("The trail of a user step resting state must end on a user step instance.");
			}
		}
		public Walk WalkToNextRestingState(IExecutionContext context, IExecutionNeighborhood neighborhood)
		{
			// The neighborhood argument is not used. This state is passed twice, as the state
			// being walked from and in the last argument position.
			return new Walk(ExecutionIdentifier, this, UserStepInstance, context, this);
		}
		public UserStepInstance UserStepInstance {
			get {
				return (UserStepInstance) this.LastStepInstance();
			}
		}
		public bool IsFinal {
			get {
				// A user step without outgoing connections ends the workflow, so resuming from it
				// leads nowhere further.
				return !UserStepInstance.Step.HasConnections;
			}
		}
		public PackingContainer Pack(PackingContext context)
		{
			return PackRestingState(context);
		}
		/// <summary>
		/// Peek reads the Workflow already on the packing context, so it must be pushed before this
		/// state is unpacked.
		/// </summary>
		public UserStepRestingState(PackedRestingState packed, PackingContext packingContext)
			: base(packed, packingContext, packingContext.Peek<Workflow>())
		{
		}
	}
}
