/*
 * A link that carries a DiagnosticSessionId and is compared by value.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;

public record DiagnosticSessionLink(DiagnosticSessionId SessionId) : ILink;
