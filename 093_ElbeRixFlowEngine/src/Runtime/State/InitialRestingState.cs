/*
 * Models the start of an execution as a trail holding exactly one entry point instance. Create
 * asynchronously instantiates the workflow entry point with its data flows and passes the instance
 * to the private constructor. Walking from this state begins at that entry point instance. The
 * remaining constructors rebuild the state from a RestingStateContainer or from packed data.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.State.Packed;
using ElbeRix.Flow.Engine.Runtime.State.TypeConverters;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Runtime.State
{
    /// <summary>
    /// Trace through the flow is initiated by a call to the initial entry point step.
    /// The initial resting state represents the need for the flow to be initiated,
    /// usually an endpoint call from a client.
    /// </summary>
    public class InitialRestingState : RestingState, IAmContinuable, ITypeConvertable
    {
        public static async Task<InitialRestingState> Create(Guid executionIdentifier, WorkflowEntryPoint entryPoint,
            ITrinketSpace trinkets, IExecutionContext context)
        {
            // Only the first tuple element's Result is used. The data returned alongside it is
            // discarded.
            var entryPointInstance =
                (await entryPoint.CreateInstanceWithDataFlows(trinkets, context, CreationType.New)).Item1.Result as
                    EntryPointInstance;

            return new InitialRestingState(executionIdentifier, entryPointInstance, trinkets);
        }

        private InitialRestingState(
            Guid executionIdentifier,
            EntryPointInstance entryPointInstance,
            ITrinketSpace trinkets)
            : base(executionIdentifier, trinkets, Enumerable.Repeat(entryPointInstance, 1).Cast<WorkflowStepInstance>())
        {
        }

        /// <summary>
        /// Single throws if the trail has zero steps or more than one.
        /// </summary>
        public EntryPointInstance EntryPointInstance => (EntryPointInstance) Trail.Single();

        public WorkflowEntryPoint EntryPoint => EntryPointInstance.WorkflowEntryPoint;

        public Task<Walk> WalkToNextRestingState(IExecutionContext context, IExecutionNeighborhood neighborhood)
        {
            // Passes Trinkets rather than this, so trinkets from previous states are not offered
            // to the walk, unlike in the other resting states.
            return Task.FromResult(new Walk(ExecutionIdentifier, Trinkets, EntryPointInstance, context, this));
        }

        #region serialization
        /// <summary>
        /// Rebuilds the state from a container, keeping the container's previous state link when it
        /// has one.
        /// </summary>
        internal InitialRestingState(RestingStateContainer container) : base(
            container.ExecutionIdentifier,
            container.Trinkets,
            container.Trail, 
            container.PreviousOrNull)
        {

        }

        public PackingContainer Pack(PackingContext context) => PackRestingState(context);
        #endregion

        #region deserialization
        /// <summary>
        /// Expects the Workflow on top of the packing context, which the base constructor uses to
        /// unpack the trail.
        /// </summary>
        public InitialRestingState(PackedRestingState packed, PackingContext packingContext) : base(packed, packingContext, packingContext.Peek<Workflow>())
        {
        }
        #endregion
    }
}
