/*
 * Event data carrying the job ID for a transition to a linked execution.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class TransitionedToLinkedExecutionEventArgs
        : EventArgs
    {
        public Guid JobId { get; }

        public TransitionedToLinkedExecutionEventArgs(Guid jobId)
        {
            JobId = jobId;
        }
    }
}
