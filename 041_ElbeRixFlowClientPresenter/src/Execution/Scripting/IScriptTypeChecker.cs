/*
 * Checks script text: Check lists error messages, GetHints returns suggestions for an int offset,
 * and IsValid returns a bool.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Scripting;

public interface IScriptTypeChecker
{
    IReadOnlyCollection<ScriptErrorMessage> Check(string script);

    IReadOnlyCollection<ScriptSuggestion> GetHints(string script, int offset);

    bool IsValid(string script);
}
