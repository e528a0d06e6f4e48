
/*
 * Plain records for one diagnostic log entry: its time, type, result details and header/content
 * sections.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public record DiagnosticLog(DateTimeOffset Time, DiagnosticLogType Type, string? Result, string? Source, DiagnosticResult ResultType,
                            List<LogSection> Sections)
{
}

public record struct LogSection(string? Header, string? Content)
{
}
