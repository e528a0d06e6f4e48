/*
 * Callback receiving the inbox task whose row the user clicked.
 */
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Inboxes
{
    public interface IInboxTaskClickListener
    {
        void InboxTaskClicked(InboxTask inboxTask);
    }
}
