/*
 * Immutable value holding a suggestion's text, replacement flag and type.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Scripting;

public readonly record struct ScriptSuggestion(string Text, bool WillReplace, SuggestionType Type);
