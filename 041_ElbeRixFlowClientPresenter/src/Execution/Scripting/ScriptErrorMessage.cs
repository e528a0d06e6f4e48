/*
 * A script diagnostic's text with its line and column span, defaulting to error severity.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Scripting
{
    public readonly record struct ScriptErrorMessage(
        string Text,
        int StartColumn,
        int EndColumn,
        int StartLine,
        int EndLine,
        Severity Severity = Severity.Error);
}
