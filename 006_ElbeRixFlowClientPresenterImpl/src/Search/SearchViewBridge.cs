/*
 * Answers the search view's questions about packages, apps, favorites, running jobs and inbox task
 * counts by reading the current client state and calling the injected services. It also passes the
 * view's actions, toggling a favorite and stopping an app, on to those services. Most lookups go
 * through GetPackage and GetApp, which return an empty maybe when the package or app version is
 * absent instead of throwing. Inbox task counts live in a per-instance cache.
 * RefreshInboxTaskState fills it on demand, and the inbox service also pushes updates into it
 * through the subscription made in the constructor and removed in Dispose. GetClientState throws
 * when the state reader takes its no-state branch, while GetAllItems and RecentApps simply yield
 * nothing in that case.
 */
using Client.Core;
using Client.Core.Execution;
using Client.Core.Inbox;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Search;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Search;

public sealed class SearchViewBridge : ISearchViewQuerist, ISearchViewMutator, IDisposable, IInboxTaskUpdatesListener
{
	private readonly IApplicationStateReader _stateReader;
	private readonly IFavoriteService _favoriteService;
	private readonly IJobManager _jobManager;
	private readonly IRecentApplicationService _recentApplicationService;
	private readonly IInboxService _inboxService;
	private readonly ITranslatedStringsResolver _stringsResolver;
	private readonly IApplicationService _applicationService;
	private readonly IDiagnosticEnabledChecker _diagnosticEnabledChecker;

	public const string MissingInboxTasksSign = "-";

	public SearchViewBridge(
		IApplicationStateReader stateReader,
		IFavoriteService favoriteService,
		IJobManager jobManager,
		IRecentApplicationService recentApplicationService,
		IInboxService inboxService,
		ITranslatedStringsResolver stringsResolver,
		IApplicationService applicationService,
		IDiagnosticEnabledChecker diagnosticEnabledChecker)
	{
		_stateReader = stateReader;
		_favoriteService = favoriteService;
		_jobManager = jobManager;
		_recentApplicationService = recentApplicationService;
		_inboxService = inboxService;
		_stringsResolver = stringsResolver;
		_applicationService = applicationService;
		_diagnosticEnabledChecker = diagnosticEnabledChecker;
		// Subscribing here means OnInboxStatusUpdated can be called as soon as construction
		// finishes. Dispose must run to remove this listener from the inbox service.
		_inboxService.SubscribeToInboxTaskChanges(this);
	}

	private ClientState GetClientState()
	{
		return _stateReader.MatchClientState(
			NoStateRunningStateMachineException.Throw<ClientState>,
			(IClientStateContainer c) => c.GetState());
	}
	
	private JobStates GetJobState()
	{
		return _stateReader.MatchJobState(NoStateRunningStateMachineException.Throw<JobStates>, (IJobStateContainer j) => j.GetStorageState());
	}
	
	public IMaybe<string> Title(ApplicationPackageId appPackageId, AppId id)
	{
		return GetApp(appPackageId, id).Select(app => app.Title);
	}

	/// <summary>
	/// Keyed by inbox AppId, it holds display text: a count, the translated max-count string, or
	/// MissingInboxTasksSign. Entries are overwritten but never removed.
	/// </summary>
	private readonly Dictionary<AppId, string> _inboxTaskCache = [];
	
	public string NumberOfTasks(AppId inboxId)
	{
		// An inbox whose status has not arrived yet shows MissingInboxTasksSign.
		return _inboxTaskCache.GetValueOrDefault(inboxId, MissingInboxTasksSign);
	}

	public bool IsDiagnosticEnabled()
	{
		return _diagnosticEnabledChecker.HasDiagnosticEnabled(); 
	}

	public IMaybe<string> Description(ApplicationPackageId appPackageId, AppId id)
	{
		return GetApp(appPackageId, id).Select(app => app.Description);
	}

	private IMaybe<App> GetApp(ApplicationPackageId appPackageId, AppId appId)
	{
		// The first app version with a matching AppId wins. A missing package and a missing app
		// both give an empty maybe.
		return GetPackage(appPackageId)
			.Bind(x => x.AppVersions.FirstOrNone(y => y.AppId == appId));
	}

	public IMaybe<string> Icon(ApplicationPackageId appPackageId, AppId id)
	{
		return GetApp(appPackageId, id).Select(app => app.Icon);
	}

	public IMaybe<string> Color(ApplicationPackageId appPackageId, AppId id)
	{
		return GetApp(appPackageId, id).Select(app => app.Color);
	}

	public IMaybe<bool> HasErrors(ApplicationPackageId appPackageId, AppId id)
	{
		return GetApp(appPackageId, id).Select(x => x.HasErrors);
	}

	public async Task<bool> IsInboxTaskPaused(InboxTask task)
	{
		// A task counts as paused when the job manager finds a locally running job for it.
		var executionId = await ExecutionIdOfStartedInboxTask(task);
		return executionId.IsSome();
	}

	public IMaybe<AppArchitectureType> GetAppArchitectureType(ApplicationPackageId appPackageId, AppId id)
	{
		return GetApp(appPackageId, id).Select(x => x.Architecture);
	}

	private IMaybe<AppPackage> GetPackage(ApplicationPackageId id)
	{
		if (!GetClientState().AppPackages.TryGetValue(id, out var appPackage))
			return Actually.No<AppPackage>();
		return appPackage.ToSome();
	}

	public IMaybe<string> TitleOfAppPackage(ApplicationPackageId id)
	{
		return GetPackage(id).Select(x => x.Title);
	}

	public IMaybe<string> ColorOfAppPackage(ApplicationPackageId id)
	{
		return GetPackage(id).Select(x => x.Color);
	}

	public IMaybe<string> IconOfAppPackage(ApplicationPackageId id)
	{
		return GetPackage(id).Select(x => x.Icon);
	}

	public bool IsApplicationPaused(AppId appId)
	{
		return _jobManager.FindLocalRunningJob(appId).IsSome();
	}

	public bool IsAppFavorized(AppId appId)
	{ 
		return _favoriteService.IsFavorized(appId);
	}

	public IMaybe<ExecutionId> ExecutionIdOfStartedApplication(AppId applicationId)
	{
		return GetJobState().GetExecutionId(applicationId).Select(id => id);
	}

	public async Task<IMaybe<ExecutionId>> ExecutionIdOfStartedInboxTask(InboxTask task)
	{
		var runningTask = await _jobManager.FindLocalRunningInboxTaskJob(task.InboxAppReference.AppId, task.Key);
		return runningTask.Select(x => x.ExecutionId);
	}
	
	public IMaybe<string> VersionNumberOfApplication(ApplicationPackageId applicationPackageId, AppId applicationId)
	{
		return GetApp(applicationPackageId, applicationId).Select(app => app.VersionNumber);
	}

	public IEnumerable<Either<ApplicationPackageId, (ApplicationPackageId, AppId, bool)>> GetAllItems(Predicate<string> titleSearch)
	{
		// Only packages with at least one visible app are scanned. A package title match yields
		// the package id, and each visible app whose title matches yields a tuple, even when its
		// package title did not match. For example, package "Sales" with visible app "Orders" and
		// a search matching "Orders" yields only the app tuple.
		if (_stateReader.GetClientContainer().TryGetValue(out var container) == false)
			yield break;
		var bootStrapClientState = container.GetState();
		foreach (var package in GetApplicationPackagesWithVisibleApps(bootStrapClientState))
		{
			if (titleSearch(package.Title))
				yield return package.Id;
			foreach (var app in package.AppVersions.Where(x => x.ShowInClients && titleSearch(x.Title)))
				yield return (package.Id, app.AppId, app.IsInbox);
		}
	}

	public bool IsInbox(ApplicationPackageId appPackageId, AppId id)
	{
		// The indexer and First throw when the package or app is absent. RecentApps calls this
		// only after PackageId has found both.
		return GetClientState().AppPackages[appPackageId].AppVersions.First(p => p.AppId == id).IsInbox;
	}

	public IEnumerable<(ApplicationPackageId Package, AppId AppId, bool IsInbox)> RecentApps
	{
		get
		{
			if (_stateReader.GetClientContainer().TryGetValue(out var container) == false)
				yield break;
			var clientState = container.GetState();
			foreach (var appId in _recentApplicationService.RecentApps)
			{
				// Recent apps that are no longer in a package with visible apps, or are themselves
				// hidden, are skipped.
				if (PackageId(clientState, appId).TryGetValue(out var packageId) && IsAppVisible(clientState, packageId, appId))
					yield return (packageId, appId, IsInbox(packageId, appId));
			}
		}
	}

	private static bool IsAppVisible(ClientState clientState, ApplicationPackageId appPackageId, AppId appId)
	{
		var apps = clientState.AppPackages[appPackageId].AppVersions;
		// An app not found in the package is treated as not visible.
		return apps.FirstOrDefault(p => p.AppId == appId)?.ShowInClients ?? false;
	}
	
	private static IMaybe<ApplicationPackageId> PackageId(ClientState state, AppId appId)
	{
		// This finds the package that contains the app, but the app itself may be hidden;
		// IsAppVisible checks that separately.
		return GetApplicationPackagesWithVisibleApps(state)
			.FirstOrNone(p => p.AppVersions.Any(a => a.AppId == appId))
			.Select(x => x.Id);
	}

	public void ToggleFavorite(AppId appId)
	{
		_favoriteService.ToggleFavorite(appId);
	}

	public async Task<Response> StopApplication(AppId appId)
	{
		var response = await _applicationService.StopApplication(appId);
		// Only the failure consequence is carried over into the presenter's Response; any other
		// content is dropped.
		return response.TryGetFailure(out var failureConsequence)
			? Response.Failure(failureConsequence)
			: Response.Success();
	}

	public async Task RefreshInboxTaskState()
	{
		// Item2 of each Apps value is the app. The statuses are fetched one inbox at a time, each
		// await finishing before the next request starts.
		var inboxes = GetClientState().Apps.Values.Select(x => x.Item2)
			.Where(x => x.IsInbox);
		foreach (var inbox in inboxes)
			UpdateInboxCache(await _inboxService.GetCurrentInboxStatus(new AppVersionReference(inbox.AppId,inbox.VersionId)));
	}

	private void UpdateInboxCache(InboxStatusUpdateEvent state)
	{
		// TasksUpdatedEvent counts its new tasks and TaskGenerationFailedEvent counts its running
		// tasks. Any other event type resets the entry to MissingInboxTasksSign.
		_inboxTaskCache[state.InboxAppReference.AppId] = state switch
		{
			TasksUpdatedEvent tasksUpdated => GetTaskNbr(tasksUpdated.NewTasks.Count),
			TaskGenerationFailedEvent runningUpdated => GetTaskNbr(runningUpdated.RunningTasks.Count),
			_ => MissingInboxTasksSign
		};
	}

	private string GetTaskNbr(int nbrOfTasks)
	{
		// 999 shows as "999", but 1000 shows the translated max-count string instead of digits.
		if (nbrOfTasks > 999)
			return _stringsResolver.Resolve<ISearchViewStrings>().NbrOfInboxItemsMaxCount;
		return nbrOfTasks.ToString();
	}
	
	private static IEnumerable<AppPackage> GetApplicationPackagesWithVisibleApps(ClientState state)
	{
		return state.AppPackages.Where(kvp => kvp.Value.AppVersions.Any(a => a.ShowInClients)).Select(x => x.Value);
	}

	public void OnInboxStatusUpdated(InboxStatusUpdateEvent updateEvent)
	{
		// Pushed updates take the same cache path as RefreshInboxTaskState, so the latest event
		// for an inbox overwrites its entry.
		UpdateInboxCache(updateEvent);
	}

	public void Dispose()
	{
		_inboxService.UnsubscribeToInboxTaskChanges(this);
	}
}
