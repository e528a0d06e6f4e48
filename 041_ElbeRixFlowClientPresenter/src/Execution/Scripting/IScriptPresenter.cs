/*
 * Presenter for the script screen, bound to an IScriptView; OnExecute and OnCache take the script
 * text, while initialize, reset and quit take no argument.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.Execution.Scripting;

public interface IScriptPresenter : IPagePresenter<IScriptView>, IViewPresenter<IScriptView>
{
    IPresenterAction OnInitialize { get; }
    IPresenterAction<string> OnExecute { get; }
    IPresenterAction OnReset { get; }
    IPresenterAction<string> OnCache { get; }
    IPresenterAction OnQuit { get; }
}
