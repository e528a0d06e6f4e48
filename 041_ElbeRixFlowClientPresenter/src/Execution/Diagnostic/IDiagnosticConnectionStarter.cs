/*
 * Declares two ways to start an app for diagnostics; the second also takes a package id and a map
 * of component versions keyed by AppId.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticConnectionStarter
{
    void StartAppOrInbox(OrganizationId organizationId, AppId appId, AppVersion appVersion);
    void StartAppWithParameters(OrganizationId orgId, AppId appId, AppVersion appVersion, ApplicationPackageId packageId, Dictionary<AppId, AppVersion> componentVersion);
}
