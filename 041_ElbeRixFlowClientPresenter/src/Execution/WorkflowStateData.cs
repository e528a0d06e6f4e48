/*
 * Snapshot of workflow execution: the current step is either a user step or a join step, or
 * absent, and it comes with an optional transition.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public class WorkflowStateData
    {
        public IMaybe<TransitionData> Transition
        {
            get;
        }

        public IMaybe<Either<UserStepData, JoinStepData>> CurrentStep
        {
            get;
        }

        public WorkflowStateData(UserStepData userStep, IMaybe<TransitionData> transition)
        {
            CurrentStep = new Either<UserStepData, JoinStepData>(userStep).ToSome();
            Transition = transition;
        }

        public WorkflowStateData(JoinStepData joinStep, IMaybe<TransitionData> transition)
        {
            CurrentStep = new Either<UserStepData, JoinStepData>(joinStep).ToSome();
            Transition = transition;
        }

        /// <summary>
        /// With no current step, the transition is always present, whereas the step constructors
        /// leave it optional.
        /// </summary>
        public WorkflowStateData(TransitionData transition)
        {
            CurrentStep = Actually.No<Either<UserStepData, JoinStepData>>();
            Transition = transition.ToSome();
        }
    }
}
