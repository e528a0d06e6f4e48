/*
 * Drives the home page: each view action becomes a command whose handler asks the mutator to
 * change state, reads the outcome back through the querist, and posts UI work via View.Post.
 * Initialize sends the banner colour and search provider; Started then refreshes the device token,
 * may reload the menus, and hands the view a fresh MenuCollection. Workflow and inbox starts end
 * by opening the execution view for the job the querist reports. The reloading flag is the one
 * piece of mutable state and is exposed through IsReloading.
 */
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Sync;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;



namespace ElbeRix.Flow.Client.Presenter.Home
{
	public class HomeViewPresenter : PagePresenter<IHomeView>, IHomeViewPresenter
	{
		private readonly IHomeViewQuerist _querist;
		private readonly IHomeViewMutator<CommandResult> _mutator;
		private readonly IPreferences _preferences;
		private readonly IPreferencesUpdater _preferencesUpdater;
		private readonly ILogOutInvoker _logOutInvoker;
		private readonly OfflineSyncTimer _offlineTimer;
		private readonly IDeepLinkService _deepLinkService;
		private readonly IHomeViewStrings _homeViewStrings;
		private readonly IOnlinenessStatusProvider _onlinenessStatusProvider;
		private readonly ILoggingOutState _loggingOutState;
		/// <summary>
		/// True only while ReloadMenu runs; read through IsReloading.
		/// </summary>
		private bool _isReloading = false;

		public HomeViewPresenter(IHomeViewQuerist querist, IHomeViewMutator<CommandResult> mutator, ICommandDecorator commandDecorator, IPreferences preferences, IPreferencesUpdater preferencesUpdater,
			ILogOutInvoker logOutInvoker, OfflineSyncTimer offlineTimer, IDeepLinkService deepLinkService, IHomeViewStrings homeViewStrings, IOnlinenessStatusProvider onlinenessStatusProvider, ILoggingOutState loggingOutState)
		{
			_querist = querist;
			_mutator = mutator;
			_preferences = preferences;
			_preferencesUpdater = preferencesUpdater;
			_logOutInvoker = logOutInvoker;
			_offlineTimer = offlineTimer;
			_deepLinkService = deepLinkService;
			_homeViewStrings = homeViewStrings;
			_onlinenessStatusProvider = onlinenessStatusProvider;
			_loggingOutState = loggingOutState;

			// Commands that call the mutator or reload are wrapped by commandDecorator;
			// OnOpenInbox and the ActionStartableCommands run undecorated.
			OnInitialize = new ActionStartableCommand(Initialize);
			OnStarted = new UICommand<InitializationMode>(Started).DecoratedBy(commandDecorator);
			OnReload = new UICommand(ReloadMenu).DecoratedBy(commandDecorator);
			OnStartWorkflow = new UICommand<Guid>(StartWorkflow).DecoratedBy(commandDecorator);
			OnStartWorkflowWithParameters = new UICommand<Guid, IDictionary<string, string>>(StartWorkflowWithParameters).DecoratedBy(commandDecorator);
			OnOpenInbox = new UICommand<Guid>(OpenInbox);
			OnOpenOfflineView = new ActionStartableCommand(OpenOfflineView);
			OnLogout = new ActionStartableCommand(Logout);
			OnOpenPreferenceView = new ActionStartableCommand(OpenPreferenceSettingsView);
			OnOfflineAttentionJobStatusChange = new ActionStartableCommand<bool>(ChangeOfflineAttentionJobStatus);
			OnRestartWorkflow = new UICommand<Guid>(RestartWorkflow).DecoratedBy(commandDecorator);
			OnStopWorkflow = new UICommand<Guid>(StopWorkflow).DecoratedBy(commandDecorator);
			OnWorkflowContextualSelected = new ActionStartableCommand<Workflow>(WorkflowContextualSelected);
			OnStartInboxTask = new UICommand<InboxTask>(StartInboxTask).DecoratedBy(commandDecorator);
		}

		public IStartableCommand OnInitialize { get; }

		public IUICommand<InitializationMode> OnStarted { get; }

		public IUICommand OnReload { get; }

		public IUICommand<Guid> OnStartWorkflow { get; }

		public IUICommand<Guid, IDictionary<string, string>> OnStartWorkflowWithParameters { get; }

		public IUICommand<Guid> OnStopWorkflow { get; }

		public IUICommand<Guid> OnRestartWorkflow { get; }

		public IUICommand<Guid> OnOpenInbox { get; }

		public IStartableCommand OnOpenOfflineView { get; }

		public IStartableCommand OnLogout { get; }

		public IStartableCommand OnOpenPreferenceView { get; }

		public IStartableCommand<bool> OnOfflineAttentionJobStatusChange { get; }

		public IStartableCommand<Workflow> OnWorkflowContextualSelected { get; }

		public IUICommand<InboxTask> OnStartInboxTask { get; }

		private void Initialize()
		{
			// A missing or unparseable banner hex code falls back to white.
			View.Post(view => view.Initialize(ColorCode.Parse(_querist.ThemeColorHexCodeForBanner()).Otherwise(ColorCode.White), new HomeSearchProvider(_querist)));
		}

		private async Task Started(InitializationMode mode)
		{
			// While a logout is in progress nothing runs: no token update, no reload and no
			// Started call on the view.
			if (_loggingOutState.LoggingOut)
			{
				return;
			}

			// The device token is sent only when online, and it is awaited so it completes before
			// any menu reload.
			if (_onlinenessStatusProvider.IsOnline())
			{
				await _mutator.UpdateDeviceToken();
			}

			// Only the Initialize mode can trigger a reload; any other mode shows the menus the
			// querist already holds.
			if (mode == InitializationMode.Initialize && ShouldReloadOnInitialize())
			{
				await ReloadMenu();
			}

			View.Post(view => view.Started(new MenuCollection(_querist), _querist.OfflineAttentionMessage()));
		}

		/// <summary>
		/// Reloads when auto-reload is on and the device is online, or whenever no menus are
		/// stored; e.g. offline with zero menus still returns true.
		/// </summary>
		private bool ShouldReloadOnInitialize() => (_preferences.ReloadMenuAutomatically && _onlinenessStatusProvider.IsOnline()) || !_querist.HasAnyMenus();

		private async Task ReloadMenu()
		{
			_isReloading = true;
			// Preferences are refreshed only after a successful reload, yet the menu is reposted
			// either way so the view matches the querist's current data.
			if ((await _mutator.Reload()).IsSuccess())
			{
				await UpdatePreferences();
			}

			View.Post(view => view.UpdateMenu(new MenuCollection(_querist), _querist.OfflineAttentionMessage()));
			_isReloading = false;
		}

		private async Task UpdatePreferences()
		{
			// Updated and Error post different messages to the same view method; any other result
			// posts nothing.
			PreferencesUpdateResult result = await _preferencesUpdater.Update();
			if (result == PreferencesUpdateResult.Updated)
			{
				View.Post(v => v.NotifyPreferencesUpdated(_homeViewStrings.PreferencesUpdated));
			}
			if (result == PreferencesUpdateResult.Error)
			{

				View.Post(v => v.NotifyPreferencesUpdated(_homeViewStrings.PreferenceUpdateFailed));
			}
		}

		private async Task StartWorkflow(Guid workflowId)
		{
			CommandResult result = await _mutator.StartWorkflow(workflowId);
			// The job id is read from the querist only after the start succeeds; if it reports
			// none, the view stays put, and a failed start posts nothing here.
			if (result.IsSuccess())
			{
				_querist.JobIdOfStartedWorkflow(workflowId).IfSome(jobId =>
				{
					View.Post(view => view.TransitionToExecutionView(jobId));
				});
			}
		}

		private async Task StartWorkflowWithParameters(Guid workflowId, IDictionary<string, string> parameters)
		{
			CommandResult result = await _mutator.StartWorkflow(workflowId, parameters);
			if (result.IsSuccess())
			{
				_querist.JobIdOfStartedWorkflow(workflowId).IfSome(jobId =>
				{
					View.Post(view => view.TransitionToExecutionView(jobId));
				});
			}
		}

		private async Task StartInboxTask(InboxTask task)
		{
			// Inbox tasks are addressed by both inbox id and task id, for the start and for the
			// job lookup.
			CommandResult result = await _mutator.StartInboxItem(task.InboxId, task.InboxTaskId);
			if (result.IsSuccess())
			{
				_querist.JobIdOfStartedInboxTask(task.InboxId, task.InboxTaskId).IfSome(jobId =>
				{
					View.Post(view => view.TransitionToExecutionView(jobId));
				});
			}
		}

		private async Task RestartWorkflow(Guid workflowId)
		{
			// A restart finds its job the same way as a fresh start, via JobIdOfStartedWorkflow.
			CommandResult result = await _mutator.RestartWorkflow(workflowId);
			if (result.IsSuccess())
			{
				_querist.JobIdOfStartedWorkflow(workflowId).IfSome(jobId =>
				{
					View.Post(view => view.TransitionToExecutionView(jobId));
				});
			}
		}

		private async Task StopWorkflow(Guid workflowId)
		{
			CommandResult result = await _mutator.StopWorkflow(workflowId);
			if (result.IsSuccess())
			{
				// A stop opens no job; on success only the menu and offline message are reposted.
				View.Post(view => view.UpdateMenu(new MenuCollection(_querist), _querist.OfflineAttentionMessage()));
			}
		}

		private void ChangeOfflineAttentionJobStatus(bool run)
		{
			if (run)
			{
				// Start runs inside View.Post because it needs the view; Stop needs none and runs
				// directly.
				View.Post(view => _offlineTimer.Start(view));
			}
			else
			{
				_offlineTimer.Stop();
			}
		}

		private void OpenOfflineView() => View.Post(view => view.TransitionToOfflineView());

		private void Logout()
		{
			_logOutInvoker.OnLogOut.Start();
			_deepLinkService.Clear();
		}

		private Task OpenInbox(Guid inboxId)
		{
			// An id the querist doesn't know is ignored; the handler does no async work and
			// returns a completed task to fit the UICommand signature.
			if (_querist.InboxExist(inboxId))
			{
				View.Post(view => view.TransitionToInboxView(inboxId));
			}
			return Task.CompletedTask;
		}

		private void OpenPreferenceSettingsView() => View.Post(view => view.TransitionToPreferenceView());

		private void WorkflowContextualSelected(Workflow workflow)
		{
			// A new contextual presenter is built for each selection, given this presenter and the
			// web-client flag read at that moment.
			var presenter = new ContextualMenuPresenter(workflow, this, _homeViewStrings, _querist.IsWebClient());
			View.Post(view => view.InitializeContextualMenu(presenter));
		}

		public bool IsReloading() => _isReloading;
	}
}
