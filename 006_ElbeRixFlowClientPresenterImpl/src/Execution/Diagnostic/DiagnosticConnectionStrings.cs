/*
 * Exposes the diagnostic-connection messages as an IDiagnosticConnectionStrings implementation.
 * Each property reads the injected Translations on every access, so no value is copied at
 * construction.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;

public class DiagnosticConnectionStrings : IDiagnosticConnectionStrings, IStrings
{
    private readonly Translations _translations;

    public DiagnosticConnectionStrings(Translations translations)
    {
        _translations = translations;
    }

    public string UserIsNotSignedIntoOrganizationText =>
        _translations.UserIsNotSignedIntoOrganizationText;

    /// <summary>
    /// The bridge passes this text to string.Format with the organization name as the only
    /// argument, so it needs a matching placeholder.
    /// </summary>
    public string ClientIsNotSignedIntoCorrectOrganizationText =>
        _translations.ClientIsNotSignedIntoCorrectOrganizationText;

    public string ClientIsNotSignedIntoCorrectOrganizationDesignerText =>
        _translations.ClientIsNotSignedIntoCorrectOrganizationDesignerText;

    public string ClientIsNotSignedIntoDevText =>
        _translations.ClientIsNotSignedIntoDevText;

    public string CantStartApplicationWithoutSessionText =>
        _translations.CantStartApplicationWithoutSessionText;

    public string UnableToFindApplicationForDiagnosticSessionText =>
        _translations.UnableToFindApplicationForDiagnosticSessionText;

    public string DiagnosticSessionNotFoundHintText =>
        _translations.DiagnosticSessionNotFoundHintText;
}
