/*
 * Parks an execution at a user step, whose instance must end the trail. Triggers from the step's
 * event configurations are started under an id made of the execution and the user step, and each
 * fired event reloads the state with that event's trinkets. Reloading recreates the user step
 * instance from the chained trinkets and merges the old instance into it. It then replaces the
 * trail's last step and layers the returned data onto the trinkets. Walking continues from the
 * current user step instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Engine.Scripting2;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Triggers;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Flow.Engine.Runtime.State.Packed;
using ElbeRix.Flow.Engine.Runtime.State.TypeConverters;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.State
{
    /// <summary>
    /// A user step resting state is a representation of a prescribed user interaction
    /// that is asynchronous to the engine, most likely by an actual user, but not necessarily
    /// so.
    /// </summary>
    public class UserStepRestingState : RestingState, IAmContinuable, ITypeConvertable
    {
        public UserStepRestingState(
            Guid executionIdentifier,
            ITrinketSpace trinkets,
            IEnumerable<WorkflowStepInstance> trail,
            Storable<RestingState> previous = null)
            : base(executionIdentifier, trinkets, trail, previous)
        {
            // The test also rejects an empty trail, because LastOrDefault then returns null, which
            // is not a UserStepInstance.
            if (Trail.LastOrDefault() is UserStepInstance == false)
                throw new ArgumentException("The trail of a user step resting state must end on a user step instance.");
        }

        private System.Collections.Generic.IEnumerable<EventTriggerConfiguration> EventConfigurations
            => UserStepInstance.Step.EventSteps.Select(e => e.Configuration);

        public void StartTriggers(TriggerContainer<UserStepRestingStateId> container, ITriggerFactory factory,
            IExecutionContext context,
            Action<TriggerDataFailure> onFailure)
        {
            // Each event's trinket space is passed to the private Reload, and trigger failures are
            // reported through onFailure.
            container.Start(GetStateId(), EventConfigurations, factory,
                eventTrinketSpace => Reload(eventTrinketSpace, context), onFailure);
        }

        public Task<ResultOrFailure<Unit, WorkflowFailure>> Reload(IExecutionContext context)
        {
            // Reload without event data uses the empty trinket space as the event input.
            return Reload(EmptyTrinketSpace.Instance, context);
        }

        private async Task<ResultOrFailure<Unit, WorkflowFailure>> Reload(ITrinketSpace eventInput,
            IExecutionContext context)
        {
            // Combines this state's trinkets, including those of its ancestors, with the context's
            // common trinkets.
            var trinkets = this.Chain(context.CommonTrinkets);

            var oldUserStep = UserStepInstance;
            // Chains the event input onto those trinkets. CreationType.Reloading marks this as a
            // re-creation of an existing step rather than a new one.
            var (result, data) =
                await oldUserStep.UserStep.CreateInstanceWithDataFlows(eventInput.Chain(trinkets), context, CreationType.Reloading);

            if (result.IsSuccess)
            {
                var newUserStep = (UserStepInstance) result.Result;
                // MergeFrom runs before ReplaceLast, so the old instance's data reaches the new
                // one before the old one leaves the trail.
                await newUserStep.MergeFrom(oldUserStep);
                ReplaceLast(newUserStep, data);

                return Unit.Instance;
            }

            // On failure, ReplaceLast is never reached, so the trail and trinkets stay unchanged.
            return result.Failure;
        }

        private UserStepRestingStateId GetStateId() => new UserStepRestingStateId(ExecutionIdentifier, UserStepInstance.UserStep.Identity);

        public Task<Walk> WalkToNextRestingState(IExecutionContext context, IExecutionNeighborhood neighborhood)
        {
            return Task.FromResult(new Walk(ExecutionIdentifier, this, UserStepInstance, context, this));
        }

        /// <summary>
        /// The cast throws if the last step instance is not a UserStepInstance.
        /// </summary>
        public UserStepInstance UserStepInstance => (UserStepInstance)StateExtension.LastStepInstance(this);

        /// <summary>
        /// The state counts as final when the user step has no outgoing connections.
        /// </summary>
        public bool IsFinal => UserStepInstance.Step.HasConnections == false;

        #region serialization
        public PackingContainer Pack(PackingContext context) => PackRestingState(context);
        #endregion
        #region deserialization
        public UserStepRestingState(PackedRestingState packed, PackingContext packingContext) 
            : base(packed, packingContext, packingContext.Peek<Workflow>())
        {
        }
        #endregion
    }
}
