/*
 * Exposes one application package's contents to the home presenter and forwards its actions to the
 * client services. Each query reads the package and its apps from the current client state on
 * every call, so results follow reloads without any local copy of the package. Inbox counts and
 * loading flags come from a local cache keyed by app and version: RefreshInboxes fills it, and
 * inbox task events update it and are re-raised as OnInboxStatusChanged. Favorite changes are
 * re-raised as OnFavoritesUpdated only for apps visible in this package. The constructor
 * subscribes to both services and Dispose unsubscribes.
 */
using System.Collections.Concurrent;
using ElbeRix.Flow.Client.Presenter.Diagnostic;
using Client.Core;
using Client.Core.Applications;
using Client.Core.Execution;
using Client.Core.Failures;
using Client.Core.Inbox;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Package;
using ElbeRix.Flow.Client.Presenter.Impl.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home;

public sealed class ApplicationPackageContentBridge : IApplicationPackageContentQuerist, IApplicationPackageContentMutator, IInboxTaskUpdatesListener, IFavoritesChangedListener, IDisposable
{
    private readonly ApplicationPackageId _packageId;
    private readonly IReloadService _reloadService;
    private readonly IApplicationStateReader _stateReader;
    private readonly IJobManager _jobManager;
    private readonly IFavoriteService _favoriteService;
    private readonly IInboxService _inboxService;
    private readonly IApplicationService _applicationService;
    private readonly IDiagnosticEnabledChecker _diagnosticEnabledChecker;
    private readonly FailureMessageFactory _failureMessageFactory;

    public ApplicationPackageContentBridge(
        ApplicationPackageId packageId,
        IApplicationStateReader stateReader,
        IJobManager jobManager,
        IFavoriteService favoriteService,
        IReloadService reloadService,
        IInboxService inboxService,
        IApplicationService applicationService,
        IDiagnosticEnabledChecker diagnosticEnabledChecker,
        FailureMessageFactory failureMessageFactory
    )
    {
        _packageId = packageId;
        _stateReader = stateReader;
        _favoriteService = favoriteService;
        _reloadService = reloadService;
        _inboxService = inboxService;
        _jobManager = jobManager;
        _applicationService = applicationService;
        _diagnosticEnabledChecker = diagnosticEnabledChecker;
        _failureMessageFactory = failureMessageFactory;

        // Registration happens before construction finishes, so callbacks can arrive as soon as
        // the object exists; Dispose undoes both subscriptions.
        _inboxService.SubscribeToInboxTaskChanges(this);
        _favoriteService.SubscribeToChanges(this);
    }

    /// <summary>
    /// Throws InvalidOperationException when the state reader holds no job state, rather than
    /// returning an empty value.
    /// </summary>
    private JobStates GetJobState()
    {
        return _stateReader.MatchJobState(
            () => throw new InvalidOperationException("No job state is available."),
            c => c.GetStorageState()
        );
    }

    /// <summary>
    /// Throws when no client state exists, so every query that goes through GetPackage throws in
    /// that case; only a missing package or app falls back to the per-method defaults.
    /// </summary>
    private ClientState GetClientState()
    {
        return _stateReader.MatchClientState(
            () => throw new InvalidOperationException("No client state is available."),
            c => c.GetState()
        );
    }

    private AppPackage? GetPackage()
    {
        // Null when the package id is not a key of the current client state's packages.
        return GetClientState().AppPackages.GetValueOrDefault(_packageId);
    }

    private App? GetApp(AppId applicationId)
    {
        // Takes the first app version whose AppId matches; null when either the package or the app
        // is absent.
        return GetPackage()?.AppVersions.Find(x => x.AppId == applicationId);
    }

    // ── IApplicationPackageContentQuerist ────────────────────────────────────

    public string TitleOfPackage()
    {
        return GetPackage()?.Title ?? string.Empty;
    }

    public string TitleOfApplication(AppId applicationId)
    {
        return GetApp(applicationId)?.Title ?? string.Empty;
    }

    public string DescriptionOfApplication(AppId applicationId)
    {
        return GetApp(applicationId)?.Description ?? string.Empty;
    }

    public string IconOfApplication(AppId applicationId)
    {
        return GetApp(applicationId)?.Icon ?? string.Empty;
    }

    public string HexColorOfApplication(AppId applicationId)
    {
        // An unknown app yields black as a hex string instead of an empty string.
        return GetApp(applicationId)?.Color ?? "#000000";
    }

    public string VersionNumberOfApplication(AppId applicationId)
    {
        return GetApp(applicationId)?.VersionNumber ?? string.Empty;
    }

    public bool IsAppFavorized(AppId applicationId)
    {
        return _favoriteService.IsFavorized(applicationId);
    }

    public bool HasErrors(AppId applicationId)
    {
        // An unknown app counts as having errors, unlike the other flags, which default to false.
        return GetApp(applicationId)?.HasErrors ?? true;
    }

    public AppArchitectureType GetAppArchitectureType(AppId applicationId)
    {
        // An unknown app yields the enum's default (zero) value.
        return GetApp(applicationId)?.Architecture ?? default;
    }

    // ── IApplicationPackageContentMutator ────────────────────────────────────

    public async Task<Response> Reload(ApplicationPackageId appPackageId)
    {
        // Without a client container nothing is reloaded, and the call still reports success.
        if (!_stateReader.GetClientContainer().TryGetValue(out var clientContainer))
            return Response.Success();

        var result = await _reloadService.ReloadPackages(
            clientContainer,
            CancellationToken.None
        );

        // The success value is discarded; a failure is turned into a response by the failure
        // message factory.
        return result.Match(
            _ => Response.Success(),
            _failureMessageFactory.CreateFailureResponse
        );
    }

    public void ToggleFavorite(AppId appId)
    {
        _favoriteService.ToggleFavorite(appId);
    }

    public async Task<Response> StopApplication(AppId appId)
    {
        var result = await _applicationService.StopApplication(appId);
        // The failure is passed on as it is, without the factory used by Reload.
        return result.TryGetFailure(out var failure)
            ? Response.Failure(failure)
            : Response.Success();
    }

    public async Task<Response> RefreshInboxes()
    {
        // Only visible inboxes without errors qualify; the query is lazy and runs during the
        // foreach, after the cache is cleared.
        var inboxes = AllVisibleAppsInPackage.Where(x => x is { IsInbox: true, HasErrors: false });

        // Clearing first means every inbox misses the cache below, so each one fetches a fresh
        // status before its tasks are refreshed.
        _inboxCache.Clear();

        foreach (var inboxApp in inboxes)
        {
            // Each refresh is awaited in turn, so inboxes are handled one after another in title
            // order.
            await ScheduleInboxTaskRefresh(inboxApp);
        }

        return Response.Success();
    }

    private async Task ScheduleInboxTaskRefresh(App inboxApp)
    {
        var inboxAppReference = new AppVersionReference(inboxApp.AppId, inboxApp.VersionId);

        // A status is fetched only when no entry exists for this app version, so an entry stored
        // meanwhile by OnInboxStatusUpdated is kept.
        if (_inboxCache.Get(inboxAppReference) is null)
        {
            var result = await _inboxService.GetCurrentInboxStatus(inboxAppReference);
            _inboxCache.PutOrUpdate(result);
        }

        // The task refresh runs whether or not a status had to be fetched.
        await _inboxService.RefreshInboxTasks(
            inboxAppReference,
            InboxTaskRefreshContext.InboxListReload,
            false
        );
    }

    public IMaybe<ExecutionId> ExecutionIdOfStartedApplication(AppId applicationId)
    {
        // Throws through GetJobState when no job state exists.
        return GetJobState()
            .GetExecutionId(applicationId)
            .Select(id => id);
    }

    public bool IsApplicationPaused(AppId applicationId)
    {
        // An app counts as paused whenever the job manager finds a local running job for it.
        return _jobManager.FindLocalRunningJob(applicationId).IsSome();
    }

    public bool IsDiagnosticEnabled()
    {
        return _diagnosticEnabledChecker.HasDiagnosticEnabled();
    }

    /// <summary>
    /// The null-forgiving access throws NullReferenceException when the package is missing from the
    /// client state.
    /// </summary>
    public ApplicationPackageId CurrentPackage() => GetPackage()!.Id;

    public IMaybe<AppVersion> GetLatestAppVersion(AppId appId)
    {
        // Searches the whole client state rather than only this package and returns the version id
        // from the found pair; empty when there is no container or no such app.
        return _stateReader.GetClientContainer().Bind(csc => csc.GetState().FindApp(appId).Select(x => x.Item2.VersionId));
    }

    // ── IApplicationPackageContentQuerist — inbox metadata ───────────────────

    public string TitleOfInbox(AppId inboxId)
    {
        return GetApp(inboxId)?.Title ?? string.Empty;
    }

    public string DescriptionOfInbox(AppId inboxId)
    {
        return GetApp(inboxId)?.Description ?? string.Empty;
    }

    public string IconOfInbox(AppId inboxId)
    {
        return GetApp(inboxId)?.Icon ?? string.Empty;
    }

    public string HexColorOfInbox(AppId inboxId)
    {
        return GetApp(inboxId)?.Color ?? "#000000";
    }

    public string VersionNumberOfInbox(AppId inboxId)
    {
        return GetApp(inboxId)?.VersionNumber ?? string.Empty;
    }

    public bool HasPreloadData(AppId applicationId)
    {
        return GetApp(applicationId)?.HasPreload ?? false;
    }

    public event EventHandler<AppId>? OnInboxStatusChanged;

    public event EventHandler? OnFavoritesUpdated;

    public bool FailedDuringRefresh(AppId applicationId)
    {
        // False when the app is unknown or has no cache entry yet.
        return ReadInboxMetadataCache(applicationId)?.HasTaskGenerationErrors ?? false;
    }

    public bool IsLoading(AppId inboxId)
    {
        return ReadInboxMetadataCache(inboxId)?.IsRefreshingTasks ?? false;
    }

    public int NbrOfTaskOfInbox(AppId inboxId)
    {
        // Zero when the app is unknown or no status has been cached.
        return ReadInboxMetadataCache(inboxId)?.NbrOfInboxItems ?? 0;
    }

    public bool IsLoadingInboxes()
    {
        // True as soon as any visible inbox in this package has a cached entry that is refreshing
        // tasks.
        return ApplicationAndInboxIds.Where(x => x.isInbox).Any(x => IsLoading(x.appId));
    }

    /// <summary>
    /// Entries are keyed by app id plus version id, not by app id alone.
    /// </summary>
    private readonly InboxMetadataCache _inboxCache = new InboxMetadataCache();

    private CachedInboxMetadata? ReadInboxMetadataCache(AppId appId)
    {
        var app = GetApp(appId);
        if (app is null) return null;
        // The key uses the app's current version from client state, so an entry stored for a
        // previous version is no longer found after the version changes.
        return _inboxCache.Get(new AppVersionReference(appId, app.VersionId));
    }

    public void OnInboxStatusUpdated(InboxStatusUpdateEvent updateEvent)
    {
        // The cache is updated before the event is raised so handlers reading IsLoading or
        // NbrOfTaskOfInbox see the new values.
        _inboxCache.PutOrUpdate(updateEvent);
        OnInboxStatusChanged?.Invoke(this, updateEvent.InboxAppReference.AppId);
    }

    public Task OnFavoritesChanged(FavoritesChangedEvent e)
    {
        var allVisibleAppsInPackage = AllVisibleAppsInPackage;

        // Changes to apps that are hidden or belong to another package raise no event.
        if (allVisibleAppsInPackage.Any(x => x.AppId == e.AppId))
        {
            OnFavoritesUpdated?.Invoke(this, EventArgs.Empty);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns the <see cref="AppId"/> of every application visible in clients in this package,
    /// together with whether it is an inbox, ordered by title.
    /// </summary>
    public IEnumerable<(AppId appId, bool isInbox)> ApplicationAndInboxIds => AllVisibleAppsInPackage.Select(x => (x.AppId, x.IsInbox));

    /// <summary>
    /// Recomputed on every enumeration from the current client state; apps with ShowInClients false
    /// are excluded, and the result is empty when the package is missing.
    /// </summary>
    private IEnumerable<App> AllVisibleAppsInPackage => GetPackage()?.AppVersions.Where(a => a.ShowInClients).OrderBy(a => a.Title) ?? Enumerable.Empty<App>();

    public void Dispose()
    {
        _favoriteService.UnsubscribeToChanges(this);
        _inboxService.UnsubscribeToInboxTaskChanges(this);
    }
}
