/*
 * Starts an execution. Create builds the entry point's step instance and makes it the only trail
 * entry, with no previous state, so the first walk begins at that entry point.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.State.Packed;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.State
{
	public class InitialRestingState : RestingState, IAmContinuable, ICanBePacked
	{
		public static InitialRestingState Create(Guid executionIdentifier, WorkflowEntryPoint entryPoint, ITrinketSpace trinkets, IExecutionContext context)
		{
			var step = entryPoint.CreateInstance(trinkets, context) as EntryPointInstance;
			return new InitialRestingState(executionIdentifier, step, trinkets);
		}

		private InitialRestingState(Guid executionIdentifier, EntryPointInstance entryPointInstance, ITrinketSpace trinkets) :
			base(executionIdentifier, trinkets, Enumerable.Repeat(entryPointInstance, 1).Cast<WorkflowStepInstance>())
			{}

		/// <summary>
		/// Single throws unless the trail holds exactly one entry, which Create ensures by building
		/// the trail from one repeated item.
		/// </summary>
		public EntryPointInstance EntryPointInstance {get {return (EntryPointInstance) Trail.Single();}}
		public WorkflowEntryPoint EntryPoint {get {return EntryPointInstance.WorkflowEntryPoint;}}

		public Walk WalkToNextRestingState(IExecutionContext context, IExecutionNeighborhood neighborhood)
		{
			// Passes only this state's own trinket space, not the state itself as the hold and
			// pickup states do. A state built by Create has no previous state for lookups to fall
			// through to.
			return new Walk(ExecutionIdentifier, Trinkets, EntryPointInstance, context, this);
		}

		public PackingContainer Pack(PackingContext context)
		{
			return PackRestingState(context);
		}

        public InitialRestingState(PackedRestingState packed, PackingContext packingContext) : base(packed, packingContext, packingContext.Peek<Workflow>()) { }
    }
}
