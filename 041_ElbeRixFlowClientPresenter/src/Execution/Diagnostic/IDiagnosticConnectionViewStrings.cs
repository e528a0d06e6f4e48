/*
 * Localized texts, through IStrings, for a prompt about expired local data with cancel and run
 * choices.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticConnectionViewStrings : IStrings
{
    public string ExpiredLocalData { get; }

    public string ExpiredAppAllowExpiredMessage { get; }

    public string Cancel { get; }
    
    public string Run { get; }
}
