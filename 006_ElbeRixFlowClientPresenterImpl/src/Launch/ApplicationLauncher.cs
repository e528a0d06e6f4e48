/*
 * Turns a launch request into a call on the application service, keeps the initiator's busy state
 * around that call and reports the outcome back to it. LaunchAsync enters ExecuteAsync, which
 * awaits the service call and converts any thrown exception into a failure result, so
 * SetBusy(false) still runs. On failure the initiator hears first, then the error dispatcher, and
 * an unhandled error other than NoError gives the initiator a retry callback that reruns the same
 * flow.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Impl.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Services;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;

namespace ElbeRix.Flow.Client.Presenter.Impl.Launch;

public sealed class ApplicationLauncher : IApplicationLauncher
{
    private readonly IApplicationService _applicationService;
    private readonly IErrorDispatcher _errorDispatcher;
    private readonly FailureMessageFactory _failureMessageFactory;

    public ApplicationLauncher(IApplicationService applicationService, IErrorDispatcher errorDispatcher, FailureMessageFactory failureMessageFactory)
    {
        _applicationService = applicationService;
        _errorDispatcher = errorDispatcher;
        _failureMessageFactory = failureMessageFactory;
    }

    /// <summary>
    /// The public entry always passes false, so a first attempt never asks to ignore expiry; only a
    /// retry through the callback can set it.
    /// </summary>
    public Task LaunchAsync(LaunchRequest request, IAppLaunchInitiator initiator) => ExecuteAsync(request, initiator, false);

    private async Task ExecuteAsync(LaunchRequest request, IAppLaunchInitiator initiator, bool ignoreExpiredIfAllowed)
    {
        initiator.SetBusy(true);

        AppLaunchResult result;
        try
        {
            result = await Launch(request, ignoreExpiredIfAllowed);
        }
        catch (Exception ex)
        {
            // An unknown request type throws inside Launch, so it also ends up here as an ordinary
            // failure rather than escaping.
            result = AppLaunchResult.Failure(_failureMessageFactory.CreateErrorMessageConsequence(ex));
        }

        initiator.SetBusy(false);

        if (result.TryGetSuccessOrFailure(out var outcome, out var failure))
        {
            initiator.OnLaunched(outcome);
        }
        else
        {
            // The initiator is told of the failure before the dispatcher sees it.
            initiator.OnLaunchFailed(request, failure);
            var dispatchResult = _errorDispatcher.DispatchOnError(Response.Failure(failure));
            if (dispatchResult.IsError(out UnhandledErrorType unhandledError) && unhandledError != UnhandledErrorType.NoError)
            {
                // The retry re-enters ExecuteAsync, so it repeats the busy toggling and error
                // handling and may offer a further retry.
                initiator.TryHandleUnhandled(unhandledError, retryConfig => ExecuteAsync(request, initiator, retryConfig.IgnoreExpiredIfAllowed));
            }
        }
    }

    /// <summary>
    /// Inbox openings and script starts take no expiry flag, so retrying them with
    /// IgnoreExpiredIfAllowed set changes nothing; deep-link starts use the default architecture
    /// type.
    /// </summary>
    private Task<AppLaunchResult> Launch(LaunchRequest request, bool ignoreExpiredIfAllowed) => request switch
    {
        LaunchRequest.StartApplication r => _applicationService.StartApplication(r.AppId, r.ArchitectureType, ignoreExpiredIfAllowed),
        LaunchRequest.StartApplicationWithLatestVersionInDiagnosticMode r => _applicationService.StartApplicationWithLatestVersionInDiagnosticMode(r.AppId, r.ArchitectureType, ignoreExpiredIfAllowed),
        LaunchRequest.StartApplicationFromLink r => _applicationService.StartApplicationFromLink(r.AppId, r.ArchitectureType, r.Parameters, ignoreExpiredIfAllowed),
        LaunchRequest.StartApplicationInDiagnosticMode r => _applicationService.StartApplicationInDiagnosticMode(r.AppRef, r.ArchitectureType, ignoreExpiredIfAllowed),
        LaunchRequest.RestartApplication r => _applicationService.RestartApplication(r.AppId, ignoreExpiredIfAllowed),
        LaunchRequest.OpenInbox r => _applicationService.OpenInbox(r.InboxId),
        LaunchRequest.OpenInboxInDiagnosticMode r => _applicationService.OpenInboxInDiagnosticMode(r.InboxId),
        LaunchRequest.StartInboxTask r => _applicationService.StartInboxTask(r.Task, ignoreExpiredIfAllowed),
        LaunchRequest.StartApplicationWithScript r => _applicationService.StartApplicationWithScript(r.PackageId, r.AppId, r.ContentKey, r.ComponentVersions, r.Script),
        LaunchRequest.StartFromDeepLink r => _applicationService.StartApplication(r.AppId, global::Client.Glossary.AppArchitectureType.Default, ignoreExpiredIfAllowed),
        _ => throw new ArgumentOutOfRangeException(nameof(request), request, "Unknown launch request"),
    };
}
