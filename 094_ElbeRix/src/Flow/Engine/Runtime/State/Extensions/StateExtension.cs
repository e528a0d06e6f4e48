/*
 * Extension helpers that classify a RestingState by its runtime type and reach the last entry of
 * that state's own trail, not of the full history.
 */
using System;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Step;

namespace ElbeRix.Flow.Engine.Runtime.State.Extensions
{
	public static class StateExtension
	{
		public static bool IsContinuable(this RestingState state) {return state is IAmContinuable;}

		public static bool IsUser(this RestingState state) {return state is UserStepRestingState;}
		/// <summary>
		/// AsUser and AsInitial cast directly and throw on a mismatch. AsEnd, AsPickup and AsHold
		/// use as and return null instead, so callers of those three should test with the matching
		/// Is method or check for null.
		/// </summary>
		public static UserStepRestingState AsUser(this RestingState state) {return (UserStepRestingState) state;}

		public static bool IsInitial(this RestingState state) {return state is InitialRestingState;}
		public static InitialRestingState AsInitial(this RestingState state) {return (InitialRestingState) state;}

		public static bool IsEnd(this RestingState state) {return state is EndOfWorkflowRestingState;}
		public static EndOfWorkflowRestingState AsEnd(this RestingState state) {return state as EndOfWorkflowRestingState;}


		public static bool IsPickup(this RestingState state) {return state is PickupRestingState;}
		public static PickupRestingState AsPickup(this RestingState state) {return state as PickupRestingState;}


		public static bool IsHold(this RestingState state) {return state is HoldRestingState;}
		public static HoldRestingState AsHold(this RestingState state) {return state as HoldRestingState;}


		public static bool HasTrail(this RestingState state) {return state.Trail.Count > 0;}

		public static WorkflowStepInstance LastStepInstance(this RestingState state)
		{
			// Checked first so that an empty trail fails with a descriptive message instead of an
			// index error from the line below.
			if (state.Trail.Count == 0) throw new InvalidOperationException("No steps instance in state trail. Can not get last step instance.");
			return state.Trail[state.Trail.Count - 1];
		}

		public static WorkflowStep LastStep(this RestingState state)
		{
			return LastStepInstance(state).Step;
		}
	}

}
