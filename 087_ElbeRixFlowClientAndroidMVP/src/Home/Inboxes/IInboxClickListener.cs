/*
 * Callback receiving the inbox whose entry the user clicked.
 */
using ElbeRix.Flow.Client.Presenter.Home;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Inboxes
{
    public interface IInboxClickListener
    {
        void InboxClicked(Inbox inbox);
    }
}
