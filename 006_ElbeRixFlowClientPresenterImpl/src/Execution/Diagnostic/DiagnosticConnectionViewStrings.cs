/*
 * Supplies the diagnostic connection view's texts, the expired-data notices and the Cancel and Run
 * labels, reading each from the injected Translations on every access.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;

public class DiagnosticConnectionViewStrings : IDiagnosticConnectionViewStrings, IStrings
{
    private readonly Translations _translations;

    public DiagnosticConnectionViewStrings(Translations translations)
    {
        _translations = translations;
    }

    public string ExpiredLocalData =>
        _translations.ExpiredLocalData;

    public string ExpiredAppAllowExpiredMessage =>
        _translations.ExpiredAppAllowExpiredMessage;

    public string Cancel =>
        _translations.Cancel;

    public string Run =>
        _translations.Run;
}
