/*
 * The non-generic base lets callers refresh any step presenter without knowing its view type. The
 * generic form adds Enrol, which binds a view and returns an Unenroller.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IWorkflowStepPresenter
    {
        IStartableCommand OnRefresh { get; }
    }

    public interface IWorkflowStepPresenter<in TView> : IWorkflowStepPresenter
    {
        Unenroller Enrol(TView view);
    }
}
