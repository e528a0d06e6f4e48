/*
 * Internal callbacks for clicks in a menu collection, with separate methods for workflow entries
 * and inbox entries.
 */
using ElbeRix.Flow.Client.Presenter.Home;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Home
{
    internal interface IMenuCollectionAdapter
    {
        void OnWorkflowClicked(Workflow workflow);
        void OnInboxClicked(Inbox inbox);
    }
}
