/*
 * Callback that receives the clicked Inbox; the Inbox type comes from the presenter's Home
 * namespace.
 */
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Home.Inboxes
{
    public interface IInboxClickListener
    {
        void InboxClicked(Inbox inbox);
    }
}
