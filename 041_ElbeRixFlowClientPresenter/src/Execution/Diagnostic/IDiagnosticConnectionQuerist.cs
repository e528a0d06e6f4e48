/*
 * Declares the queries behind starting a diagnostic connection: read a pending diagnostic session
 * request and get notified of new ones, then resolve the app, execution, organization and session
 * data needed before a diagnostic run begins.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticConnectionQuerist
{
    IMaybe<IDiagnosticSessionRequest> GetDiagnosticSessionRequest();

    event EventHandler<IDiagnosticSessionRequest> OnNewSessionRequest;

    IMaybe<ExecutionId> ExecutionIdOfStartedApplication(AppId appId);
    IMaybe<string> GetInvalidSessionErrors(OrganizationId id);

    bool IsInbox(AppId id);

    /// <summary>
    /// The Result holds either the session setup or a string error.
    /// </summary>
    Task<Result<DiagnosticSessionSetup, string>> FetchDebugSessionData(DiagnosticSessionId sessionId);
    AppArchitectureType GetAppArchitectureType(AppId appId);
    Task<Response> EnsureAppLoaded(AppId appId);
}
