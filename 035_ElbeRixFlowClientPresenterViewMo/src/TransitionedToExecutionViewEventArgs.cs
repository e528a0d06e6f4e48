/*
 * Event data for a transition to the execution view; an empty or omitted inbox ID becomes no
 * value, and any other ID becomes some value.
 */
using ElbeRix.Framework.Util;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class TransitionedToExecutionViewEventArgs : EventArgs
    {
        public TransitionedToExecutionViewEventArgs(Guid executionId, Guid inboxId = default)
        {
            ExecutionId = executionId;
            InboxId = inboxId != Guid.Empty ? inboxId.ToSome() : Actually.No<Guid>();
        }

        public Guid ExecutionId { get; }
        
        public IMaybe<Guid> InboxId { get; }
    }
}
