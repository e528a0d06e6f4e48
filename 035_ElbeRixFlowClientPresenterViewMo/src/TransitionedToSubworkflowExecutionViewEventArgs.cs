/*
 * Event data carrying the job ID for a transition to a subworkflow execution view.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class TransitionedToSubworkflowExecutionViewEventArgs
        : EventArgs
    {
        public Guid JobId { get; }

        public TransitionedToSubworkflowExecutionViewEventArgs(Guid jobId)
        {
            JobId = jobId;
        }
    }
}
