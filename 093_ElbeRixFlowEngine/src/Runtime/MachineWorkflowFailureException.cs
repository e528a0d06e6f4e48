/*
 * Exception that carries a WorkflowFailure. The failure's display text becomes the message, and
 * the failure itself stays available to callers.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System;

    public class MachineWorkflowFailureException : Exception
    {
        public MachineWorkflowFailureException(WorkflowFailure failure) : base(failure.DisplayText)
        {
            this.Failure = failure;
        }

        public WorkflowFailure Failure { get; private set; }
    }
}
