/*
 * Drives the package content page: the constructor wraps each private handler in a presenter
 * action, and handlers reach the view only through View.Post. Data comes from the querist, changes
 * go through the mutator, and launches go through the launcher with an Initiator that sends busy
 * state and view transitions back to this page. Querist events are subscribed only between view
 * enrollment and unenrollment. Response failures go to the error dispatcher without stopping the
 * handler, so the view is still updated afterward.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.NavApp;
using ElbeRix.Flow.Client.Presenter.Search;
using ElbeRix.Flow.Client.Presenter.Services;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home.Package;

public sealed class ApplicationPackageContentPresenter : PagePresenter<IApplicationPackageContentView>,
    IApplicationPackageContentPresenter
{
    /// <summary>
    /// True only while ReloadApplicationPackage runs, from before the reload call until after the
    /// updated package has been posted; read through IsReloading.
    /// </summary>
    private bool _isReloading;
    private readonly IApplicationPackageContentQuerist _querist;
    private readonly IApplicationPackageContentMutator _mutator;
    private readonly IApplicationLauncher _launcher;
    private readonly ITranslatedStringsResolver _translatedStringsResolver;
    private readonly IExecutionStarterState _executionStarterState;
    private readonly IErrorDispatcher _errorDispatcher;
    private readonly IDialogViewer _dialogViewer;
    private readonly IUIThreadRunner _uiThreadRunner;
    private readonly PresenterActionFactory _presenterActionFactory;

    public IPresenterAction<ApplicationPackageId> OnReload { get; }

    public IPresenterAction OnInitialize { get; }

    public IPresenterAction OnStarted { get; }

    public IPresenterAction<StartApplicationParameters> OnStartApplication { get; }

    public IPresenterAction<StartApplicationParameters> OnStartApplicationWithLatestVersionInDiagnosticMode { get; }

    public IPresenterAction<AppId> OnRestartApplication { get; }

    public IPresenterAction<AppId> OnStopApplication { get; }

    public IPresenterAction<AppId, AppArchitectureType> OnOpenContextualMenu { get; }

    public IPresenterAction<AppId> OnOpenInbox { get; }

    public IPresenterAction<AppId> OnToggleFavorite { get; }

    public ApplicationPackageContentPresenter(IApplicationPackageContentQuerist querist,
        IApplicationPackageContentMutator mutator,
        IApplicationLauncher launcher,
        ITranslatedStringsResolver translatedStringsResolver,
        IExecutionStarterState executionStarterState,
        IErrorDispatcher errorDispatcher,
        IDialogViewer dialogViewer,
        IUIThreadRunner uiThreadRunner,
        PresenterActionFactory presenterActionFactory) : base(uiThreadRunner, presenterActionFactory)
    {
        _querist = querist;
        _mutator = mutator;
        _launcher = launcher;
        _translatedStringsResolver = translatedStringsResolver;
        _executionStarterState = executionStarterState;
        _errorDispatcher = errorDispatcher;
        _dialogViewer = dialogViewer;
        _uiThreadRunner = uiThreadRunner;
        _presenterActionFactory = presenterActionFactory;

        // One mutex and one load-mask instance are shared by the actions below, so every action
        // given a policy uses the same object; the load mask forwards its status to the view's
        // busy indicator.
        var mutex = new MutexPresenterActionPolicy();
        var loadMask = new LoadMaskPresenterActionPolicy(status =>
            View.Post(v => v.SetBusyness(status)));

        // Initialize and OpenContextualMenu get no policies; Started, reload, inbox and favorite
        // actions get both; start, restart and stop get only the mutex.
        OnInitialize = CreateAction(Initialize);
        OnStarted = CreateAction(Started, loadMask, mutex);
        OnReload = this.CreateAction<ApplicationPackageId>(ReloadApplicationPackage, loadMask, mutex);
        OnStartApplication = this.CreateAction<StartApplicationParameters>(StartApplication, mutex);
        OnStartApplicationWithLatestVersionInDiagnosticMode = this.CreateAction<StartApplicationParameters>(
            StartApplicationWithLatestVersionInDiagnosticMode, mutex);
        OnRestartApplication = this.CreateAction<AppId>(RestartApplication, mutex);
        OnStopApplication = this.CreateAction<AppId>(StopApplication, mutex);
        OnOpenContextualMenu = this.CreateAction<AppId, AppArchitectureType>(OpenContextualMenu);
        OnOpenInbox = this.CreateAction<AppId>(OpenInbox, loadMask, mutex);
        OnToggleFavorite = this.CreateAction<AppId>(ToggleFavorite, loadMask, mutex);
    }

    /// <summary>
    /// Handlers are attached here and detached in reverse order on unenroll, so querist events
    /// reach the view only while it is enrolled.
    /// </summary>
    protected override void OnViewEnrolled()
    {
        _querist.OnInboxStatusChanged += ReceiveInboxStatusUpdate;
        _querist.OnFavoritesUpdated += OnFavoritesUpdated;
    }

    protected override void OnViewUnenrolled()
    {
        _querist.OnFavoritesUpdated -= OnFavoritesUpdated;
        _querist.OnInboxStatusChanged -= ReceiveInboxStatusUpdate;
    }

    private void Initialize()
    {
        View.Post(v => v.Initialize(_querist.TitleOfPackage()));
    }

    /// <summary>
    /// An inbox refresh failure is dispatched, but the view is still started with a fresh
    /// collection and the querist's current inbox loading flag.
    /// </summary>
    private async Task Started()
    {
        (await _mutator.RefreshInboxes()).IfFailure(HandleResponseFailure);

        View.Post(view => view.Started(new(_querist), _querist.IsLoadingInboxes()));
    }

    /// <summary>
    /// Steps run in order: reload the package, refresh inboxes, then post a new collection; a
    /// failure in one step is dispatched and the next step still runs.
    /// </summary>
    private async Task ReloadApplicationPackage(ApplicationPackageId applicationPackageId)
    {
        _isReloading = true;

        var response = await _mutator.Reload(applicationPackageId);
        response.IfFailure(HandleResponseFailure);

        (await _mutator.RefreshInboxes()).IfFailure(HandleResponseFailure);

        View.Post(view => { view.UpdatePackage(new(_querist)); });

        _isReloading = false;
    }

    public bool IsReloading()
    {
        return _isReloading;
    }

    /// <summary>
    /// Each launch creates a new Initiator, so busy state and resulting transitions are posted to
    /// this page's view.
    /// </summary>
    private Task StartApplication(StartApplicationParameters startParams)
    {
        return _launcher.LaunchAsync(
            new LaunchRequest.StartApplication(startParams.AppId, startParams.ArchitectureType),
            new Initiator(this));
    }

    private Task StartApplicationWithLatestVersionInDiagnosticMode(
        StartApplicationParameters startParams)
    {
        return _launcher.LaunchAsync(
            new LaunchRequest.StartApplicationWithLatestVersionInDiagnosticMode(
                startParams.AppId, startParams.ArchitectureType),
            new Initiator(this));
    }

    private Task RestartApplication(AppId appId)
    {
        return _launcher.LaunchAsync(new LaunchRequest.RestartApplication(appId), new Initiator(this));
    }

    /// <summary>
    /// The item list is rebuilt from the querist even when stopping fails, since the failure is
    /// only dispatched.
    /// </summary>
    private async Task StopApplication(AppId appId)
    {
        var response = await _mutator.StopApplication(appId);
        response.IfFailure(HandleResponseFailure);

        View.Post(v => v.RefreshItems(new ApplicationPackageContentCollection(_querist)));
    }

    private Task OpenInbox(AppId inboxId)
    {
        return _launcher.LaunchAsync(new LaunchRequest.OpenInbox(inboxId), new Initiator(this));
    }

    /// <summary>
    /// This page fills the first alternative of each three-way Either: the plain AppId, itself as
    /// presenter and its own querist.
    /// </summary>
    private void OpenContextualMenu(AppId appId, AppArchitectureType appArchitectureType)
    {
        var contextualMenuStrings =
            new SingleTranslationResolver<IContextualMenuStrings>(_translatedStringsResolver);

        var presenter = new ContextualMenuPresenter(
            new Either<AppId, FavoriteApp, SearchResultApp>(appId),
            appArchitectureType,
            new Either<IApplicationPackageContentPresenter, IHomeViewPresenter, ISearchViewPresenter>(this),
            new Either<IApplicationPackageContentQuerist, IHomeViewQuerist, ISearchViewQuerist>(_querist),
            contextualMenuStrings,
            _uiThreadRunner,
            _presenterActionFactory);

        View.Post(v => v.OpenContextualMenu(presenter));
    }

    /// <summary>
    /// The mutator's result is not used here; this method posts no refresh itself, and the view is
    /// refreshed only by the OnFavoritesUpdated handler.
    /// </summary>
    private Task ToggleFavorite(AppId appId)
    {
        _mutator.ToggleFavorite(appId);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Posts the changed app id together with the querist's overall inbox loading flag, which is
    /// read when the posted callback runs.
    /// </summary>
    private void ReceiveInboxStatusUpdate(object? sender, AppId appId)
    {
        View.Post(v => v.UpdateLoadingStateOfInbox(appId, _querist.IsLoadingInboxes()));
    }

    private void OnFavoritesUpdated(object? sender, EventArgs eventArgs)
    {
        View.Post(v => v.RefreshItems(new ApplicationPackageContentCollection(_querist)));
    }

    /// <summary>
    /// An unhandled error type returned by the dispatcher is extracted and ignored, so this method
    /// returns normally and callers continue.
    /// </summary>
    private void HandleResponseFailure(IFailureConsequence failure)
    {
        var result = ErrorDispatcherExtensions.Dispatch(_errorDispatcher, failure);
        if (result.IsError(out UnhandledErrorType error))
        {
            _ = error;
        }
    }

    /// <summary>
    /// Binds the launch flow in AppLaunchInitiatorBase to this page, giving the base the
    /// presenter's starter state, dialog viewer and string resolver and posting each callback to
    /// the page's view.
    /// </summary>
    private sealed class Initiator : AppLaunchInitiatorBase
    {
        private readonly ApplicationPackageContentPresenter _p;

        public Initiator(ApplicationPackageContentPresenter p)
            : base(p._executionStarterState, p._dialogViewer, p._translatedStringsResolver)
        {
            _p = p;
        }

        protected override ExecutionStarterView StarterView => ExecutionStarterView.Content;

        public override void SetBusy(bool isBusy)
        {
            _p.View.Post(v => v.SetBusyness(isBusy));
        }

        protected override void TransitionToExecution(ExecutionId executionId)
        {
            _p.View.Post(v => v.TransitionToExecutionView(executionId));
        }

        protected override void TransitionToNavApp(AppVersionReference appRef,
            ApplicationPackageId packageId)
        {
            _p.View.Post(v => v.TransitionToNavAppExecutionView(
                new NavAppExecutionStartParameters(appRef, packageId)));
        }

        protected override void TransitionToInbox(InboxTransition transition)
        {
            _p.View.Post(v => v.TransitionToInboxView(transition));
        }

        /// <summary>
        /// Inbox task execution causes no transition from this page.
        /// </summary>
        protected override void TransitionToInboxTaskExecution(AppVersionReference appRef,
            ExecutionId executionId)
        {
            Fun.Nop();
        }
    }
}
