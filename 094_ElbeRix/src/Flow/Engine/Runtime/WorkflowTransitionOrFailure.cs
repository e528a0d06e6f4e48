namespace ElbeRix.Flow.Engine.Runtime
{
    using ElbeRix.Framework;

    /// <summary>
    /// A transition or a failure; a successful result always takes the transition path.
    /// </summary>
    public class WorkflowTransitionOrFailure : ResultOrFailure<WorkflowTransition, WorkflowFailure>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowTransitionOrFailure"/> class.
        /// </summary>
        /// <param name="transition">The result.</param>
        public WorkflowTransitionOrFailure(WorkflowTransition transition)
            : base(transition)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowTransitionOrFailure"/> class.
        /// </summary>
        /// <param name="failure">The failure.</param>
        public WorkflowTransitionOrFailure(WorkflowFailure failure)
            : base(failure)
        {
        }

        /// <inheritdoc />
        public static implicit operator WorkflowTransitionOrFailure(WorkflowTransition transition)
        {
            return new WorkflowTransitionOrFailure(transition);
        }

        /// <inheritdoc />
        public static implicit operator WorkflowTransitionOrFailure(WorkflowFailure error)
        {
            return new WorkflowTransitionOrFailure(error);
        }

        /// <summary>
        /// Reads the base Result; what this gives after a failure depends on ResultOrFailure.
        /// </summary>
        public WorkflowTransition Transition
        {
            get
            {
                return this.Result;
            }
        }

        /// <summary>
        /// True means this holds a transition, even a null transition; it does not mean the step
        /// changes.
        /// </summary>
        public bool IsTransition
        {
            get
            {
                return this.IsSuccess;
            }
        }
    }
}
