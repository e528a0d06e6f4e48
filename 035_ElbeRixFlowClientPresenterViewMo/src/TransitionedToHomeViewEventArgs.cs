/*
 * Event data for a transition to the home view, carrying an optional inbox ID and a workflow
 * identity, both stored as given.
 */
using ElbeRix.Framework.Util;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class TransitionedToHomeViewEventArgs
        : EventArgs
    {
        public TransitionedToHomeViewEventArgs(IMaybe<Guid> inboxId, Guid workflowIdentity)
        {
            InboxId = inboxId;
            WorkflowIdentity = workflowIdentity;
        }

        public IMaybe<Guid> InboxId { get; }
        public Guid WorkflowIdentity { get; }
    }
}
