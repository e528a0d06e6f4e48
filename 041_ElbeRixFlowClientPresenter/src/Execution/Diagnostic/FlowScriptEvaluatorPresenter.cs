/*
 * Presenter for a script evaluation page. On initialization it asks the querist for a type
 * checker, and for each submitted script it asks for the result. Both are then handed to the view.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Scripting;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public class FlowScriptEvaluatorPresenter : PagePresenter<IFlowScriptEvaluatorView>, IFlowScriptEvaluatorPresenter
{
    private readonly IFlowScriptEvaluatorQuerist _querist;

    public FlowScriptEvaluatorPresenter(
        IFlowScriptEvaluatorQuerist querist,
        IUIThreadRunner uiThreadRunner,
        PresenterActionFactory presenterActionFactory
    ) : base(uiThreadRunner, presenterActionFactory)
    {
        _querist = querist;
        OnInitialize = CreateAction(Initialize);
        OnEvaluate =  CreateAction<string>(Evaluate);
    }


    public IPresenterAction OnInitialize { get; }
    public IPresenterAction<string> OnEvaluate { get; }

    private async Task Initialize()
    {
        var typeChecker = await _querist.GetScriptTypeChecker();
        View.Post(v => v.Initialize(typeChecker));
    }

    /// <summary>
    /// The script text goes to the querist unchanged, and the view is updated through Post once the
    /// awaited result arrives.
    /// </summary>
    private async Task Evaluate(string arg)
    {
        var result = await _querist.EvaluateScript(arg);
        View.Post(v => v.OnResult(result));
    }
}
