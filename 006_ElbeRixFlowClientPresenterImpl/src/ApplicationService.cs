/*
 * Routes each application and inbox launch request to either the navigational or the sequential
 * app service, recording the app as recent first. Each launch method awaits
 * IRecentApplicationService.AddRecent before dispatching, so the recent entry is written even when
 * the launch that follows fails. In the methods that take an AppArchitectureType, Navigational
 * goes to INavAppService and every other value goes to ISequentialAppService. Inbox, restart, stop
 * and script requests go straight to the sequential service. StopApplication alone leaves the
 * recent list untouched.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp;
using ElbeRix.Flow.Client.Presenter.Impl.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class ApplicationService : IApplicationService
{
    private readonly ISequentialAppService _sequentialAppService;
    private readonly INavAppService _navAppService;
    private readonly IRecentApplicationService _recentApplicationService;
    /// <summary>
    /// Builds the failure consequence returned when a portal launch targets a navigational app.
    /// </summary>
    private readonly FailureMessageFactory _failureMessageFactory;

    public ApplicationService(
        ISequentialAppService sequentialAppService,
        INavAppService navAppService,
        IRecentApplicationService recentApplicationService,
        FailureMessageFactory failureMessageFactory)
    {
        _sequentialAppService = sequentialAppService;
        _navAppService = navAppService;
        _recentApplicationService = recentApplicationService;
        _failureMessageFactory = failureMessageFactory;
    }

    public async Task<AppLaunchResult> StartApplication(AppId appId, AppArchitectureType architectureType,
        bool ignoreExpiredIfAllowed)
    {
        await _recentApplicationService.AddRecent(appId);

        // The navigational path takes only the id and starts the latest version, so
        // ignoreExpiredIfAllowed reaches only the sequential service.
        return architectureType == AppArchitectureType.Navigational
            ? await _navAppService.PrepareStartLatest(appId)
            : await _sequentialAppService.StartApplication(appId, ignoreExpiredIfAllowed);
    }

    public async Task<AppLaunchResult> StartApplicationFromPortal(AppId appId, AppArchitectureType architectureType,
        IEnvironment<Value> inputParameters,
        IReadonlyTreasurer readonlyTreasurer)
    {
        await _recentApplicationService.AddRecent(appId);

        // Navigational apps are rejected without throwing. The exception is wrapped into a failure
        // consequence and returned as a failed AppLaunchResult, after the app was already added to
        // recent.
        if (architectureType == AppArchitectureType.Navigational)
        {
            return AppLaunchResult.Failure(_failureMessageFactory.CreateErrorMessageConsequence(
                new ProgrammerSanityException("Portal does not support navigational applications yet.")));
        }

        return await _sequentialAppService.StartApplicationFromPortal(appId, inputParameters, readonlyTreasurer);
    }

    public async Task<AppLaunchResult> StartApplicationFromLink(AppId appId, AppArchitectureType architectureType,
        IReadOnlyDictionary<string, string> input,
        bool ignoreExpiredIfAllowed)
    {
        await _recentApplicationService.AddRecent(appId);

        // The link input dictionary is passed only to the sequential service; a navigational app
        // starts its latest version with no link parameters.
        return architectureType == AppArchitectureType.Navigational
            ? await _navAppService.PrepareStartLatest(appId)
            : await _sequentialAppService.StartApplicationFromLink(appId, input,
                ignoreExpiredIfAllowed);
    }

    public async Task<AppLaunchResult> OpenInbox(AppId inboxId)
    {
        await _recentApplicationService.AddRecent(inboxId);

        return await _sequentialAppService.OpenInbox(inboxId);
    }

    public async Task<AppLaunchResult> OpenInboxInDiagnosticMode(AppId inboxId)
    {
        await _recentApplicationService.AddRecent(inboxId);

        return await _sequentialAppService.OpenInboxInDiagnosticMode(inboxId);
    }

    public async Task<AppLaunchResult> StartInboxTask(Home.Inboxes.InboxTask task,
        bool ignoreExpiredIfAllowed)
    {
        // The recent entry is the inbox app that owns the task, taken from its InboxAppReference,
        // not the task itself.
        await _recentApplicationService.AddRecent(task.InboxAppReference.AppId);

        return await _sequentialAppService.StartInboxTask(task, ignoreExpiredIfAllowed);
    }

    public async Task<AppLaunchResult> StartApplicationInDiagnosticMode(AppVersionReference appVersionReference,
        AppArchitectureType architectureType,
        bool ignoreExpiredIfAllowed)
    {
        await _recentApplicationService.AddRecent(appVersionReference.AppId);

        // Unlike the latest-version variant below, the navigational path here starts the exact
        // version named in appVersionReference.
        return architectureType == AppArchitectureType.Navigational
            ? await _navAppService.PrepareStartForVersion(appVersionReference)
            : await _sequentialAppService.StartApplicationWithVersionInDiagnosticMode(appVersionReference,
                ignoreExpiredIfAllowed);
    }

    public async Task<AppLaunchResult> StartApplicationWithLatestVersionInDiagnosticMode(AppId appId,
        AppArchitectureType architectureType,
        bool ignoreExpiredIfAllowed)
    {
        await _recentApplicationService.AddRecent(appId);

        // Navigational apps get the same PrepareStartLatest call as a normal start; only the
        // sequential path distinguishes diagnostic mode.
        return architectureType == AppArchitectureType.Navigational
            ? await _navAppService.PrepareStartLatest(appId)
            : await _sequentialAppService.StartApplicationInDiagnosticMode(appId, ignoreExpiredIfAllowed);
    }

    public async Task<AppLaunchResult> RestartApplication(AppId appId, bool ignoreExpiredIfAllowed)
    {
        await _recentApplicationService.AddRecent(appId);

        return await _sequentialAppService.RestartApplication(appId, ignoreExpiredIfAllowed);
    }

    /// <summary>
    /// Not async. The sequential service's task is returned directly, with no recent-list update.
    /// </summary>
    public Task<ResultWithFailure<IFailureConsequence>> StopApplication(AppId appId)
    {
        return _sequentialAppService.StopApplication(appId);
    }

    /// <summary>
    /// No architecture check is made here, so every script launch goes to the sequential service
    /// with componentVersion and startingScript handed through unchanged.
    /// </summary>
    public async Task<AppLaunchResult> StartApplicationWithScript(ApplicationPackageId appPackageId,
        AppId appId, AppContentKey contentKey,
        Dictionary<AppId, AppVersion> componentVersion, string startingScript)
    {
        await _recentApplicationService.AddRecent(appId);

        return await _sequentialAppService.StartApplicationWithScript(appPackageId, appId, contentKey,
            componentVersion, startingScript);
    }
}
