/*
 * An exception that carries a workflow failure and uses the failure's display text as its message,
 * so callers can inspect Failure.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class MachineWorkflowFailureException : Exception
    {
        public MachineWorkflowFailureException(WorkflowFailure failure) : base(failure.DisplayText)
        {
            this.Failure = failure;
        }

        public WorkflowFailure Failure { get; private set; }
    }
}
