/*
 * Tells whether an inbox transition opens the inbox or follows a completed task.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public enum InboxTransitionContext
{
    OpenInbox, InboxTaskDone
}
