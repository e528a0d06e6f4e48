/*
 * Drives the search page: it shows recent applications on start, runs searches, and starts,
 * restarts, stops or favorites applications on request. Launch-type actions build a LaunchRequest
 * and hand it to the application launcher with an Initiator, which turns launcher callbacks into
 * posted view updates. Starting, restarting, stopping, opening an inbox and toggling favorites
 * share one MutexPresenterActionPolicy instance, and opening an inbox or toggling a favorite also
 * report busy status while they run.
 */
using Client.Glossary;

using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Home.Package;
using ElbeRix.Flow.Client.Presenter.NavApp;
using ElbeRix.Flow.Client.Presenter.Services;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.Search;

public class SearchViewPresenter : PagePresenter<ISearchView>, ISearchViewPresenter
{
    private readonly ISearchProvider            _searchProvider;
    private readonly ISearchViewMutator         _mutator;
    private readonly IApplicationLauncher       _launcher;
    private readonly IExecutionStarterState     _executionStarterState;
    private readonly ITranslatedStringsResolver _translatedStringsResolver;
    private readonly ISearchViewQuerist         _querist;
    private readonly IDialogViewer              _dialogViewer;
    private readonly IErrorDispatcher           _errorDispatcher;
    private readonly IUIThreadRunner            _uiThreadRunner;
    private readonly PresenterActionFactory     _presenterActionFactory;

    public SearchViewPresenter(ISearchProvider searchProvider,
        ISearchViewMutator mutator,
        IApplicationLauncher launcher,
        ISearchViewQuerist querist,
        IExecutionStarterState executionStarterState,
        ITranslatedStringsResolver translatedStringsResolver,
        IUIThreadRunner uiThreadRunner,
        IDialogViewer dialogViewer,
        IErrorDispatcher errorDispatcher,
        PresenterActionFactory presenterActionFactory)
        : base(uiThreadRunner, presenterActionFactory)
    {
        _searchProvider            = searchProvider;
        _mutator                   = mutator;
        _launcher                  = launcher;
        _querist                   = querist;
        _executionStarterState     = executionStarterState;
        _translatedStringsResolver = translatedStringsResolver;
        _dialogViewer              = dialogViewer;
        _errorDispatcher           = errorDispatcher;
        _uiThreadRunner            = uiThreadRunner;
        _presenterActionFactory    = presenterActionFactory;

        // One instance is passed to every launch, stop and favorite action, so its policy applies
        // across all of them together rather than per action.
        var mutex = new MutexPresenterActionPolicy();
        // The busy policy reports its status through SetBusyness on the view, the same call the
        // Initiator uses for launch progress.
        var busy  = new LoadMaskPresenterActionPolicy(status => View.Post(v => v.SetBusyness(status)));

        OnInitialize         = CreateAction(Initialize);
        // Search alone is built as a coalescing action and takes no policies.
        OnSearch             = CreateCoalescingAction<string, ApplicationPackageId?>(Search);
        OnStartApplication   = CreateAction<StartApplicationParameters>(StartApplication, mutex);
        OnRestartApplication = CreateAction<AppId>(RestartApplication, mutex);
        OnStopApplication    = CreateAction<AppId>(StopApplication, mutex);
        OnOpenInbox          = CreateAction<AppId>(OpenInbox, busy, mutex);
        OnOpenContextualMenu = CreateAction<SearchResultApp, AppArchitectureType>(OpenContextualMenu);
        OnToggleFavorite     = CreateAction<AppId>(ToggleFavorite, busy, mutex);
        OnStartApplicationWithLatestVersionInDiagnosticMode = CreateAction<StartApplicationParameters>(StartDiagnostic, mutex);
    }

    public IPresenterAction OnInitialize { get; }
    public IPresenterAction<string, ApplicationPackageId?> OnSearch { get; }
    public IPresenterAction<StartApplicationParameters> OnStartApplication { get; }
    public IPresenterAction<StartApplicationParameters> OnStartApplicationWithLatestVersionInDiagnosticMode { get; }
    public IPresenterAction<AppId> OnOpenInbox { get; }
    public IPresenterAction<AppId> OnRestartApplication { get; }
    public IPresenterAction<AppId> OnStopApplication { get; }
    public IPresenterAction<SearchResultApp, AppArchitectureType> OnOpenContextualMenu { get; }
    public IPresenterAction<AppId> OnToggleFavorite { get; }

    private async Task Initialize()
    {
        // Recent applications are read synchronously before the view is initialized; the inbox
        // task state is refreshed afterwards, so the list is posted without waiting for that
        // refresh.
        IReadOnlyList<SearchResult> recentApps = _searchProvider.GetRecentApplications();

        View.Post(view => view.Initialize(recentApps));

        await _mutator.RefreshInboxTaskState();
    }

    private void Search(string? text, ApplicationPackageId? packageId)
    {
        // Null, empty or whitespace-only text falls back to the recent list, so clearing the field
        // restores the start state; otherwise the text and package id go to the provider's search.
        IReadOnlyList<SearchResult> result = string.IsNullOrWhiteSpace(text)
            ? _searchProvider.GetRecentApplications()
            : _searchProvider.Search(text, packageId);

        // Null text is reported to the view as an empty string.
        View.Post(view => view.SearchResult(result, text ?? string.Empty));
    }

    /// <summary>
    /// Each launch gets a new Initiator bound to this presenter.
    /// </summary>
    private Task StartApplication(StartApplicationParameters parameters) =>
        _launcher.LaunchAsync(new LaunchRequest.StartApplication(parameters.AppId, parameters.ArchitectureType), new Initiator(this));

    private Task StartDiagnostic(StartApplicationParameters startApplicationParameters) =>
        _launcher.LaunchAsync(
            new LaunchRequest.StartApplicationWithLatestVersionInDiagnosticMode(startApplicationParameters.AppId, startApplicationParameters.ArchitectureType),
            new Initiator(this));

    private Task RestartApplication(AppId appId) =>
        _launcher.LaunchAsync(new LaunchRequest.RestartApplication(appId), new Initiator(this));

    /// <summary>
    /// A failed stop is handed to the error dispatcher, and the view refreshes its items in either
    /// case.
    /// </summary>
    private async Task StopApplication(AppId appId)
    {
        (await _mutator.StopApplication(appId)).IfFailure(HandleResponseFailure);

        View.Post(v => v.RefreshItems());
    }

    private Task OpenInbox(AppId inboxId) =>
        _launcher.LaunchAsync(new LaunchRequest.OpenInbox(inboxId), new Initiator(this));

    /// <summary>
    /// Builds a contextual menu presenter for a search result, filling each three-way Either with
    /// its search-page variant, and then has the view show it.
    /// </summary>
    private void OpenContextualMenu(SearchResultApp searchApp, AppArchitectureType appArchitectureType)
    {
        var stringsResolver = new SingleTranslationResolver<IContextualMenuStrings>(_translatedStringsResolver, false);

        var presenter = new ContextualMenuPresenter
        (
            new Either<AppId, FavoriteApp, SearchResultApp>(searchApp),
            appArchitectureType,
            new Either<IApplicationPackageContentPresenter, IHomeViewPresenter, ISearchViewPresenter>((ISearchViewPresenter)this),
            new Either<IApplicationPackageContentQuerist, IHomeViewQuerist, ISearchViewQuerist>(_querist),
            stringsResolver,
            _uiThreadRunner,
            _presenterActionFactory
        );

        View.Post(v => v.OpenContextualMenu(presenter));
    }

    /// <summary>
    /// Runs synchronously and returns a completed task so it fits the task-returning action shape
    /// used with the busy and mutex policies.
    /// </summary>
    private Task ToggleFavorite(AppId appId)
    {
        _mutator.ToggleFavorite(appId);

        View.Post(v => v.RefreshItems());

        return Task.CompletedTask;
    }

    private void HandleResponseFailure(IFailureConsequence failure)
    {
        // Dispatches the failure and discards whether it counted as an unhandled error.
        _ = _errorDispatcher.Dispatch(failure).IsError(out UnhandledErrorType _);
    }

    /// <summary>
    /// Binds the shared launch flow in AppLaunchInitiatorBase to this page: each override posts the
    /// matching view transition, and StarterView marks launches as started from search.
    /// </summary>
    private sealed class Initiator(SearchViewPresenter p)
        : AppLaunchInitiatorBase(p._executionStarterState, p._dialogViewer, p._translatedStringsResolver)
    {
        protected override ExecutionStarterView StarterView => ExecutionStarterView.Search;

        public override void SetBusy(bool isBusy) =>
            p.View.Post(v => v.SetBusyness(isBusy));

        protected override void TransitionToExecution(ExecutionId executionId) =>
            p.View.Post(v => v.TransitionToExecution(executionId));

        protected override void TransitionToNavApp(AppVersionReference appRef, ApplicationPackageId packageId) =>
            p.View.Post(v => v.TransitionToNavAppExecutionView(new NavAppExecutionStartParameters(appRef, packageId)));

        protected override void TransitionToInbox(InboxTransition transition) =>
            p.View.Post(v => v.TransitionToInboxView(transition));

        /// <summary>
        /// Inbox task executions cause no transition from the search page.
        /// </summary>
        protected override void TransitionToInboxTaskExecution(AppVersionReference appRef, ExecutionId executionId) =>
            Fun.Nop();
    }
}
