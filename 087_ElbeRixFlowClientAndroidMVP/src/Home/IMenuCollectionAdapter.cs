/*
 * Internal callbacks through which menu list items report clicks on workflows and inboxes.
 */
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Offline;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    internal interface IMenuCollectionAdapter
    {
        void OnWorkflowClicked(Workflow workflow);

        void OnInboxClicked(Inbox inbox);
    }
}
