/*
 * Data-free ILink record; as a record, all its instances compare equal.
 */
using ElbeRix.Flow.Client.Presenter.Execution;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;
public record MalformedDiagnosticSessionLink : ILink;
