/*
 * Presenter for evaluating flow script in diagnostics, bound to an IFlowScriptEvaluatorView;
 * OnEvaluate takes the script input as a string.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IFlowScriptEvaluatorPresenter : IPagePresenter<IFlowScriptEvaluatorView>, IViewPresenter<IFlowScriptEvaluatorView>
{
    IPresenterAction OnInitialize { get; }
    IPresenterAction<string> OnEvaluate { get; }
}
