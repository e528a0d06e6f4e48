/*
 * Drives the inbox page. It shows the title, icon and tasks with sorting and calendar data,
 * reloads on request, remembers per-inbox view state and starts tasks through the application
 * launcher. State reaches the view in two ways: Started reads the querist's current state once,
 * and the querist's OnInboxStateUpdate event is subscribed while a view is enrolled. Both paths go
 * through HandleLoadingError. That method tracks _shownLoadingError under a lock, so one error
 * opens at most one dialog until it is reset. The nested Initiator links launcher callbacks back
 * to this presenter's view and dialogs.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Flow.Client.Presenter.Settings;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public class InboxViewPresenter : PagePresenter<IInboxView>,
	IInboxViewPresenter
{
	private readonly IExecutionStarterState _starterState;
	private readonly IInboxQuerist _querist;
	private readonly IInboxMutator _mutator;
	private readonly IApplicationLauncher _launcher;
	private readonly ITranslatedStringsResolver _translatedStringsResolver;
	private readonly IInboxStateMemory _stateMemory;
	private readonly IDialogViewer _dialogViewer;
	private readonly IMaybe<IDiagnosticConnection> _diagnosticConnection;
	private readonly IExecutionRunState _runState;
	private readonly TimeProvider _timeProvider;
	/// <summary>
	/// When true, errors other than preload-data expiry get no dialog here.
	/// </summary>
	private readonly bool _hasBannerSupport;

	public InboxViewPresenter(
		IExecutionStarterState starterState,
		IInboxQuerist querist,
		IInboxMutator mutator,
		IApplicationLauncher launcher,
		ITranslatedStringsResolver translatedStringsResolver,
		IInboxStateMemory stateMemory,
		IDialogViewer dialogViewer,
		IMaybe<IDiagnosticConnection> diagnosticConnection,
		IExecutionRunState runState,
		IUIThreadRunner uiThreadRunner,
		BannerSupports bannerSupports,
		TimeProvider timeProvider,
		PresenterActionFactory presenterActionFactory)
		: base(uiThreadRunner, presenterActionFactory)
	{
		_starterState = starterState;
		_querist = querist;
		_mutator = mutator;
		_launcher = launcher;
		_translatedStringsResolver = translatedStringsResolver;
		_stateMemory = stateMemory;
		_dialogViewer = dialogViewer;
		_diagnosticConnection = diagnosticConnection;
		_runState = runState;
		_timeProvider = timeProvider;
		_hasBannerSupport = bannerSupports.HasFlag(BannerSupports.Inbox);

		// One policy instance is shared by the Started, StartItem and ManualReload actions.
		// Initialize, ChangeViewState and Quit are created without it.
		MutexPresenterActionPolicy policy = new();
		
		OnInitialize = CreateAction(Initialize);

		OnStarted =
			this.CreateAction<bool>(Started,
				policy);

		OnStartItem =
			this.CreateAction<InboxTask>(StartItem,
				policy);

		OnChangeViewState =
			this.CreateAction<InboxViewState>(ChangeViewState);

		OnReload =
			CreateAction(ManualReload,
				policy);

		OnQuit =
			CreateAction(Quit);
	}

	public IPresenterAction OnInitialize { get; }
	public IPresenterAction<InboxTask> OnStartItem { get; }
	public IPresenterAction<bool> OnStarted { get; }
	public IPresenterAction OnReload { get; }
	public IPresenterAction<InboxViewState> OnChangeViewState { get; }
	public IPresenterAction OnQuit { get; }

	protected override void OnViewEnrolled()
	{
		// Registering as stopper lets the connection call SessionStopped, which closes the inbox.
		// OnViewUnenrolled removes the registration again.
		if (_diagnosticConnection.TryGetValue(out IDiagnosticConnection? connection))
		{
			connection.SetStopper(this);
			connection.SessionStarted();
		}

		// Removed again in OnViewUnenrolled, so updates reach this presenter only while a view is
		// enrolled.
		_querist.OnInboxStateUpdate += OnInboxUpdate;
	}

	protected override void OnViewUnenrolled()
	{
		if (_diagnosticConnection.TryGetValue(out IDiagnosticConnection? connection))
		{
			connection.RemoveStopper(this);
		}

		_querist.OnInboxStateUpdate -= OnInboxUpdate;
	}

	private void Initialize()
	{
		View.Post(view => view.Initialize(_querist.Title(), _querist.Icon()));
	}

	private async Task Started(bool enteringViewWithNewTransitionData)
	{
		// New transition data starts a fresh load. This clears the remembered error, so an error
		// shown before can appear again.
		if (enteringViewWithNewTransitionData)
		{
			BeginNewLoad();
		}
		
		// Falls back to InboxViewState.Default when nothing usable is stored for this inbox id.
		InboxViewState initialState = _stateMemory.GetMemorizedState((Guid)_querist.Id())
			.Otherwise(InboxViewState.Default);
		InboxSavedStateProvider stateProvider = new(initialState);

		// The refresh runs only for new transition data while the querist reports no errors. An
		// existing error skips it and leaves refreshFailed false.
		bool refreshFailed = enteringViewWithNewTransitionData && !_querist.HasErrors() &&
			!await TryStartTransitionRefresh();

		InboxSorter sorter = new(
			new SingleTranslationResolver<IDateTimeStrings>(_translatedStringsResolver, false),
			_timeProvider);

		bool hasExpiredData = await _querist.HasAnyExpiredData();
		InboxState state = await _querist.GetCurrentState();

		// A failed refresh becomes Unknown only when the state has no error of its own, so a
		// specific error is never replaced.
		if (refreshFailed && state.Error.IsNone())
		{
			state = state with { Error = InboxError.Unknown.ToSome() };
		}

		View.Post(view => view.Started(stateProvider, sorter, state.Tasks, CalculateCalendarInfo(state.Tasks),
			state.Error.Select(ToErrorMessage), hasExpiredData, state.IsLoading));

		HandleLoadingError(state);
	}

	private async Task<bool> TryStartTransitionRefresh()
	{
		try
		{
			// Any exception from the refresh is swallowed and turned into false. Started then
			// reports it as Unknown.
			await _mutator.StartTransitionRefresh();
			return true;
		}
		catch
		{
			return false;
		}
	}

	private void OnInboxUpdate(object? sender, InboxState state)
	{
		// Error handling runs first, so an expired-but-allowed error still gets its dialog before
		// the reload starts.
		HandleLoadingError(state);

		if (state.Error.TryGetValue(out InboxError error) &&
			error == InboxError.PreloadDataExpiredButAllowed)
		{
			ReloadTasks(true);
			return;
		}

		View.Post(v => v.UpdateState(state.Tasks, CalculateCalendarInfo(state.Tasks),
			state.Error.Select(ToErrorMessage), state.IsLoading));
	}

	private Task ManualReload()
	{
		// Clearing the shown error first lets a manual reload show an error the user has already
		// seen.
		BeginNewLoad();
		return ReloadTasks(false);
	}

	private async Task ReloadTasks(bool ignoreExpiredIfAllowed)
	{
		// While errors are pending no refresh is requested, but the expired-data flag is still
		// re-read and posted.
		if (_querist.HasErrors() is not true)
		{
			await _mutator.ManualRefreshInbox(ignoreExpiredIfAllowed);
		}

		bool hasExpiredData = await _querist.HasAnyExpiredData();
		View.Post(v => v.UpdateExpiredDataStatus(hasExpiredData));
	}

	private void ChangeViewState(InboxViewState viewState)
	{
		_stateMemory.PutMemorizedState((Guid)_querist.Id(), viewState);
	}

	private InboxTaskCalendarInfo CalculateCalendarInfo(IReadOnlyList<InboxTask> tasks)
	{
		// Only calendar dates count. For example, tasks stamped day D at 10:00 and day D+2 at
		// 08:00 give earliest D, latest D+2 (both midnight) and displayable days {D, D+2}.
		HashSet<DateTime> displayableDays = new(tasks.Select(t => t.TimeStamp.Date));
		DateTimeOffset now = _timeProvider.GetLocalNow();
		// An empty list uses the local current time, time of day included, for both bounds, with
		// an empty day set.
		DateTime earliestDateTime = tasks.Count > 0
			? tasks.Min(t => t.TimeStamp.Date)
			: now.LocalDateTime;
		DateTime latestDateTime = tasks.Count > 0
			? tasks.Max(t => t.TimeStamp.Date)
			: now.LocalDateTime;

		return new InboxTaskCalendarInfo(
			earliestDateTime,
			latestDateTime,
			displayableDays);
	}

private void HandleLoadingError(InboxState state)
	{
		// An error goes to the dialog logic, and a finished load without error resets the shown
		// error. A state that is still loading leaves the memory alone, so a repeat of the same
		// error stays silent.
		if (state.Error.TryGetValue(out InboxError error))
		{
			ShowInboxLoadingError(error);
			return;
		}

		if (state.IsLoading)
		{
			return;
		}

		BeginNewLoad();
	}

	/// <summary>
	/// Guards _shownLoadingError, the last error shown in a dialog since the last reset; null means
	/// none.
	/// </summary>
	private readonly Lock _loadingErrorLock = new();
	private InboxError? _shownLoadingError;

	private void BeginNewLoad()
	{
		using Lock.Scope _ = _loadingErrorLock.EnterScope();

		_shownLoadingError = null;
	}

	private void ShowInboxLoadingError(InboxError inboxError)
	{
		// Expiry errors get a titled dialog whatever the banner support. Other errors get a
		// message-only dialog only when there is no banner support.
		if (inboxError is InboxError.PreloadDataExpired or InboxError.PreloadDataExpiredButAllowed)
		{
			IInboxStrings strings = _translatedStringsResolver.Resolve<IInboxStrings>();

			if (TryMarkLoadingErrorAsShown(inboxError))
			{
				ShowInboxLoadingErrorDialog(strings.ExpiredLocalData, ToErrorMessage(inboxError));
			}

			return;
		}

		if (_hasBannerSupport)
		{
			return;
		}

		if (TryMarkLoadingErrorAsShown(inboxError))
		{
			ShowMessageOnlyInboxLoadingErrorDialog(ToErrorMessage(inboxError));
		}
	}

	private bool TryMarkLoadingErrorAsShown(InboxError error)
	{
		using Lock.Scope _ = _loadingErrorLock.EnterScope();

		// Check and set share one lock with BeginNewLoad. For example, Unknown arriving twice
		// gives one dialog, and Unknown shows again only after a reset. A different error replaces
		// the stored one and is shown.
		if (_shownLoadingError == error)
		{
			return false;
		}

		_shownLoadingError = error;
		return true;
	}

	private void ShowMessageOnlyInboxLoadingErrorDialog(string errorMessage)
	{
		_dialogViewer.ShowMessageDialog(errorMessage, Actually.No<string>(),
			Actually.Yes(new ActionStartableCommand(Fun.Nop)));
	}

	private void ShowInboxLoadingErrorDialog(string title, string message)
	{
		_dialogViewer.ShowInformationDialog(title, message, Actually.No<string>(),
			Actually.Yes(new ActionStartableCommand(Fun.Nop)));
	}

	private Task StartItem(InboxTask task)
	{
		// The Initiator routes launcher callbacks back to this presenter.
		LaunchRequest request = new LaunchRequest.StartInboxTask(task);
		
		return _launcher.LaunchAsync(request, new Initiator(this));
	}
	
	/// <summary>
	/// Of the transition hooks, only the inbox-task-execution one acts: it posts a switch to the
	/// execution view. SetBusy mirrors the launch state in the view.
	/// </summary>
	private sealed class Initiator : AppLaunchInitiatorBase
	{
		private readonly InboxViewPresenter _p;

		public Initiator(InboxViewPresenter p)
			: base(p._starterState, p._dialogViewer, p._translatedStringsResolver) => _p = p;

		protected override ExecutionStarterView StarterView => _p._starterState.GetStarter();

		public override void SetBusy(bool isBusy) => _p.View.Post(v => v.UpdateLaunchingTaskState(isBusy));

		protected override void TransitionToExecution(ExecutionId executionId)
		{
			Fun.Nop();
		}

		protected override void TransitionToNavApp(AppVersionReference appRef,
			ApplicationPackageId packageId)
		{
			Fun.Nop();
		}

		protected override void TransitionToInbox(InboxTransition transition)
		{
			Fun.Nop();
		}

		protected override void TransitionToInboxTaskExecution(
			AppVersionReference appRef, ExecutionId executionId) =>
			_p.View.Post(view => view.TransitionToExecutionView(appRef, executionId));

		/// <summary>
		/// Returns true when handled here. None needs nothing, ExpiredButAllowed asks whether to
		/// open with expired data, and NotLatestVersionOfApplication offers a refresh to the latest
		/// version. Any other type returns false.
		/// </summary>
		public override bool TryHandleUnhandled(UnhandledErrorType type, Func<AppLaunchRetryConfig, Task> retry)
		{
			switch (type)
			{
				case UnhandledErrorType.None:
					return true;
				case UnhandledErrorType.ExpiredButAllowed:
					_p.ShowUseExpiredLocalDataConfirmationDialogForInboxTask(retry);
					return true;
				case UnhandledErrorType.NotLatestVersionOfApplication:
					IInboxStrings strings =
						_p._translatedStringsResolver.Resolve<IInboxStrings>();
				
					_p._dialogViewer.ShowInformationDialog(strings.InboxVersionIsOutdatedTitle,
						strings.InboxVersionIsOutdatedMessage, Actually.No<string>(),
						new Some<IStartableCommand>(
							new ActionStartableCommand(() => _p.RefreshWithLatestVersion())));
					return true;
				default:
					return false;
			}
		}
	}

	private async Task RefreshWithLatestVersion()
	{
		// Switches to the latest version, then refreshes without accepting expired data.
		_mutator.UpdateToLatestVersion();
		await _mutator.ManualRefreshInbox(false);
	}

	private void ShowUseExpiredLocalDataConfirmationDialogForInboxTask(Func<AppLaunchRetryConfig, Task> retry)
	{
		var strings =
			new SingleTranslationResolver<IHomeViewStrings>(_translatedStringsResolver, false);
		
		// Open retries the launch with AppLaunchRetryConfig(true); Cancel is a no-op.
		_dialogViewer.ShowQuestionDialog(strings.Strings.ExpiredLocalData,
			strings.Strings.ExpiredInboxTaskAllowExpiredMessage, true, strings.Strings.Open,
			strings.Strings.Cancel, () => retry(new AppLaunchRetryConfig(true)), Fun.Nop, true);
	}

	private void Quit()
	{
		// Quit tells the diagnostic connection, if present, that the session closed. CloseInbox is
		// reached when the connection reports a stop, and it closes the view instead.
		_runState.RunMode = _runState.RunMode.RemoveDiagnosticAndExecuteOnly();
		_diagnosticConnection.IfSome(x => x.SessionClosed());
	}

	private void CloseInbox()
	{
		_runState.RunMode = _runState.RunMode.RemoveDiagnosticAndExecuteOnly();
		View.Post(v => v.CloseInbox());
	}

	public void SessionStopped() => CloseInbox();

	private string ToErrorMessage(InboxError error)
	{
		IInboxStrings strings = _translatedStringsResolver.Resolve<IInboxStrings>();

		// PreloadDataDownloading shares the missing-data message. Any unlisted value throws
		// ArgumentOutOfRangeException.
		return error switch
		{
			InboxError.Unknown => strings.FailedToGenerateInboxDueToError,
			InboxError.MissingPreloadData => strings.MissingPreloadData,
			InboxError.PreloadDataDownloading => strings.MissingPreloadData,
			InboxError.PreloadDataExpired =>
				strings.ExpiredInboxRefreshNotAllowedExpiredMessage,
			InboxError.PreloadDataExpiredButAllowed => strings.ExpiredInboxRefreshAllowExpiredMessage,
			_ => throw new ArgumentOutOfRangeException(nameof(error), error, null)
		};
	}
}
