/*
 * Pauses an execution at a join step until the other parallel branches are done. The join step
 * instance is the last entry of the trail, and both the CanContinue flag and the next walk go
 * through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.State.Packed;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.State
{

	public class HoldRestingState : RestingState, IAmContinuable, ICanBePacked
	{
		public HoldRestingState(Guid executionIdentifier, ITrinketSpace trinkets, IEnumerable<WorkflowStepInstance> trail, RestingState previous) : base(executionIdentifier, trinkets, trail, previous) {}
        public HoldRestingState(Guid executionIdentifier, ITrinketSpace trinkets, IEnumerable<WorkflowStepInstance> trail) : this(executionIdentifier, trinkets, trail, previous: null) { }
		public JoinStepInstance JoinStepInstance {get {return Trail.Last().AsJoin();}}

		public bool CanContinue
		{
			get {return JoinStepInstance.CanContinue;}
			// Writes straight into the join step instance held in the trail, so the change is
			// packed along with the trail.
			set {JoinStepInstance.CanContinue = value;}
		}


		public Walk WalkToNextRestingState(IExecutionContext context, IExecutionNeighborhood neighborhood)
		{
			ITrinketSpace trinkets;
			// The walk resumes from the join only when the neighborhood reports every other branch
			// finished, and the trinkets it hands back are added to the walk. Any other answer
			// throws.
			if (neighborhood.IsEverybodyElseFinished(out trinkets))
			{
				var walk = new Walk(ExecutionIdentifier, this, JoinStepInstance, context, this);
				walk.Add(trinkets);
				return walk;
			}
			throw new Exception("Cannot continue at this point.");
		}

        public PackingContainer Pack(PackingContext context)
        {
            return PackRestingState(context);
        }

        public HoldRestingState(PackedRestingState packed, PackingContext packingContext) : base(packed, packingContext, packingContext.Peek<Workflow>()) { }
    }

}
