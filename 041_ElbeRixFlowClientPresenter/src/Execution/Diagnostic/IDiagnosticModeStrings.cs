/*
 * Localized texts for diagnostic mode errors: an app in a different organization, the dev case,
 * and malformed diagnostic links.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticModeStrings : IStrings
{
    public string AppIsInADifferentOrganizationText { get; }
    
    public string InDevSwitchToLaunchAppText { get; }
    
    public string TryToStartDiagnosticWithMalformedLinkText { get; }
}
