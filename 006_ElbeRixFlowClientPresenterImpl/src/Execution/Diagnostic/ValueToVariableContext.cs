/*
 * Gives each visited value its display name and its parent variable.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;

internal record ValueToVariableContext(string Name, DiagnosticVariable Parent);
