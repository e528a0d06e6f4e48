/*
 * Script screen view: initialized with a title, a script and a checker, then told to reset its
 * text, move to an execution, close, or show busyness.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Scripting;

public interface IScriptView
{
    void Initialize(string title, string script, IScriptTypeChecker scriptTypeChecker);

    void OnScriptReset(string script);

    void OnTransitionToExecution(global::Client.Glossary.ExecutionId executionId);

    void CloseScriptView();

    void SetBusyness(bool status);
}
