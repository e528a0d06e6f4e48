/*
 * Models an execution parked at a join step, with the join step instance as the last element of
 * the trail. CanContinue reads and writes the flag on that join instance. WalkToNextRestingState
 * asks the execution neighborhood whether all other branches have finished, and only then builds a
 * Walk that starts from the join instance. Packing and unpacking go through the shared
 * RestingState helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.State.Packed;
using ElbeRix.Flow.Engine.Runtime.State.TypeConverters;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.State
{
    /// <summary>
    /// A holding state waits for a join process in order to continue.
    /// </summary>
    public class HoldRestingState : RestingState, IAmContinuable, ITypeConvertable
    {
        public HoldRestingState(
            Guid executionIdentifier,
            ITrinketSpace trinkets,
            IEnumerable<WorkflowStepInstance> trail,
            RestingState previous)
            : base(executionIdentifier, trinkets, trail, previous)
        {
        }

        public HoldRestingState(
            Guid executionIdentifier,
            ITrinketSpace trinkets,
            IEnumerable<WorkflowStepInstance> trail)
            : this(executionIdentifier, trinkets, trail, null)
        {
        }

        /// <summary>
        /// Assumes the trail ends on a join step instance. AsJoin is applied to the last element on
        /// every access, so nothing is cached.
        /// </summary>
        public JoinStepInstance JoinStepInstance => Trail.Last().AsJoin();

        public bool CanContinue
        {
            get => JoinStepInstance.CanContinue;
            // Writes straight through to the join step instance, so the flag travels with the
            // trail when the state is packed.
            set => JoinStepInstance.CanContinue = value;
        }

        public async Task<Walk> WalkToNextRestingState(IExecutionContext context, IExecutionNeighborhood neighborhood)
        {
            // Stays null and is the fallback handed to Walk.Add when the neighborhood result
            // carries no trinkets.
            ITrinketSpace? trinkets = null;
            var result = await neighborhood.IsEverybodyElseFinished();
            if (result.Completed)
            {
                // Passes the state itself as the trinket space, where InitialRestingState passes
                // only its own Trinkets. Lookups from the walk can therefore fall through to
                // earlier states.
                var walk = new Walk(ExecutionIdentifier, this, JoinStepInstance, context, this);
                await walk.Add(result.Trinkets.Match(x => x, () => trinkets));
                return walk;
            }

            // A result that is not completed ends in an exception rather than a walk, so callers
            // have to handle the throw.
            throw new Exception("Cannot continue at this point.");
        }

        #region serialization
        public PackingContainer Pack(PackingContext context) => PackRestingState(context);
        #endregion

        #region deserialization

        /// <summary>
        /// A Workflow must already be on top of the packing context. The base constructor uses it
        /// to resolve the previous state and the trail.
        /// </summary>
        public HoldRestingState(PackedRestingState packed, PackingContext packingContext) : base(packed, packingContext, packingContext.Peek<Workflow>())
        {
        }

        #endregion
    }
}
