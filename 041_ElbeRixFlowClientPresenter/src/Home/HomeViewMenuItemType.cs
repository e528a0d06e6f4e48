/*
 * Tells whether a home menu entry is a workflow or an inbox.
 */
namespace ElbeRix.Flow.Client.Presenter.Home;

public enum HomeViewMenuItemType
{
    Workflow,
    Inbox
}
