/*
 * Localized texts, through IStrings, for diagnostic connection failures: sign-in and organization
 * mismatches, a missing session, an application that cannot be found, and a hint for an unknown
 * session.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticConnectionStrings : IStrings
{
    public string UserIsNotSignedIntoOrganizationText { get; }
    
    public string ClientIsNotSignedIntoCorrectOrganizationText { get; }
    public string ClientIsNotSignedIntoCorrectOrganizationDesignerText { get; }
    public string ClientIsNotSignedIntoDevText { get; }
    
    public string CantStartApplicationWithoutSessionText { get; }
    
    public string UnableToFindApplicationForDiagnosticSessionText { get; }
    
    public string DiagnosticSessionNotFoundHintText { get; }
}
