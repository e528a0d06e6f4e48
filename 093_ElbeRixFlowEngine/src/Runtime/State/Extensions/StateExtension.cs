/*
 * Extension helpers over RestingState for type tests, casts and access to the trail. The Is and As
 * methods pair up, but they fail in different ways: AsUser and AsInitial use direct casts and
 * throw InvalidCastException on the wrong state type, while AsEnd, AsPickup and AsHold use "as"
 * and return null. The trail helpers read the last element of RestingState.Trail by Count.
 * LastStepInstance and LastStep throw on an empty trail, and TryGetLastStepInstance reports it
 * through its return value.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Step;
using System;

namespace ElbeRix.Flow.Engine.Runtime.State.Extensions
{
    public static class StateExtension
    {
        public static bool IsContinuable(this RestingState state)
        {
            // This is a test for the marker interface, not for a subclass, so any state type that
            // implements IAmContinuable qualifies.
            return state is IAmContinuable;
        }

        public static bool IsUser(this RestingState state)
        {
            return state is UserStepRestingState;
        }

        public static UserStepRestingState AsUser(this RestingState state)
        {
            // The direct cast throws unless IsUser would return true, so check IsUser first.
            return (UserStepRestingState)state;
        }

        public static bool IsInitial(this RestingState state)
        {
            return state is InitialRestingState;
        }

        public static InitialRestingState AsInitial(this RestingState state)
        {
            // Like AsUser, this throws on any other state type rather than returning null.
            return (InitialRestingState)state;
        }

        public static bool IsEnd(this RestingState state)
        {
            return state is EndOfWorkflowRestingState;
        }

        public static EndOfWorkflowRestingState AsEnd(this RestingState state)
        {
            // Returns null for other state types instead of throwing, so callers must check the
            // result or call IsEnd first.
            return state as EndOfWorkflowRestingState;
        }

        public static bool IsPickup(this RestingState state)
        {
            return state is PickupRestingState;
        }

        public static PickupRestingState AsPickup(this RestingState state)
        {
            return state as PickupRestingState;
        }

        public static bool IsHold(this RestingState state)
        {
            return state is HoldRestingState;
        }

        public static HoldRestingState AsHold(this RestingState state)
        {
            return state as HoldRestingState;
        }

        /// <summary>
        /// Indicates whether a trail of already executed steps is available.
        /// </summary>
        /// <returns>True if the count of <see cref="RestingState.Trail"/> is greater than zero. False otherwise.</returns>
        public static bool HasTrail(this RestingState state)
        {
            return state.Trail.Count > 0;
        }

        /// <summary>
        /// Gets the last executed step instance.
        /// </summary>
        /// <returns>the last executed step instance in <see cref="RestingState.Trail"/>.</returns>
        /// <exception cref="InvalidOperationException">no executed steps in <see cref="RestingState.Trail"/>.</exception>
        public static WorkflowStepInstance LastStepInstance(this RestingState state)
        {
            if (state.Trail.Count == 0)
            {
                throw new InvalidOperationException("No steps instance in state trail. Can not get last step instance.");
            }

            return state.Trail[state.Trail.Count - 1];
        }

        public static bool TryGetLastStepInstance(this RestingState state, out WorkflowStepInstance stepInstance)
        {
            if (state.Trail.Count > 0)
            {
                // The last element is the most recently executed step; with three instances in the
                // trail, this returns the one at index 2.
                stepInstance = state.Trail[state.Trail.Count - 1];
                return true;
            }

            // This is the non-throwing counterpart of LastStepInstance and is meant for an empty
            // trail.
            stepInstance = null;
            return false;
        }

        public static WorkflowStep LastStep(this RestingState state)
        {
            // Throws the same InvalidOperationException as LastStepInstance when the trail is
            // empty.
            return LastStepInstance(state).Step;
        }
    }
}
