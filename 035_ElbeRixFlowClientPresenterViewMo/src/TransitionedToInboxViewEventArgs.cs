/*
 * Event data carrying the inbox ID for a transition to the inbox view.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class TransitionedToInboxViewEventArgs
        : EventArgs
    {
        public Guid InboxId { get; }

        public TransitionedToInboxViewEventArgs(Guid inboxId)
        {
            InboxId = inboxId;
        }
    }
}
