/*
 * Evaluates a script string to a string result and supplies the type checker, both as ValueTasks.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Scripting;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IFlowScriptEvaluatorQuerist
{
    public ValueTask<string> EvaluateScript(string input);

    public ValueTask<IScriptTypeChecker> GetScriptTypeChecker();
}
