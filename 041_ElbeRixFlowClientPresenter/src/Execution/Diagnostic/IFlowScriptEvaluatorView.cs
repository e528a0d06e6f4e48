/*
 * Evaluator view: initialized with a type checker, then shown each result as text.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Scripting;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IFlowScriptEvaluatorView
{
    void Initialize(IScriptTypeChecker typeChecker);

    void OnResult(string result);
}
