/*
 * Callback receiving the workflow whose entry the user clicked.
 */
using ElbeRix.Flow.Client.Presenter.Home;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    public interface IWorkflowClickListener
    {
        void WorkflowClicked(Workflow workflow);
    }
}
