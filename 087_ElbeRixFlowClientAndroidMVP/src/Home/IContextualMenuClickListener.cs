/*
 * Callback raised when the contextual menu of a workflow is clicked.
 */
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    public interface IContextualMenuClickListener
    {
        void OnContextualMenuClicked(Workflow workflow);
    }
}
