/*
 * Callback that receives the InboxTask that was clicked within an inbox view.
 */
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Home.Inboxes
{
    public interface IInboxTaskClickListener
    {
        void InboxTaskClicked(InboxTask inboxTask);
    }
}
