/*
 * Public callback that receives the Workflow item that was clicked.
 */
using ElbeRix.Flow.Client.Presenter.Home;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Home
{
    public interface IWorkflowClickListener
    {
        void WorkflowClicked(Workflow workflow);
    }
}
