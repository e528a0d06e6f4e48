/*
 * Runs the organization picker page. Initialization loads environments, starts logo downloads,
 * shows the organization list and may open an organization named by an incoming application link.
 * Selecting an organization refreshes its languages and then does one of three things: it hands
 * off to the environment selector, asks for confirmation while work items are syncing or pending,
 * or switches and moves to the home view. Long steps run through WhileLoading, which keeps
 * _loading and the view's indicator in step. Every view update goes through View.Post.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Languages;
using ElbeRix.Flow.Client.Presenter.Link;
using ElbeRix.Flow.Client.Presenter.Profile;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Framework.Util;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Org;

public class OrganizationViewPresenter : PagePresenter<IOrganizationView>, IOrganizationViewPresenter
{
    private readonly IOrganizationViewQuerist _querist;
    private readonly IOrganizationViewMutator _mutator;
    private readonly ILogoManager _logoManager;
    private readonly ILogOutInvoker _logOutInvoker;
    private readonly ITranslatedStringsResolver _translatedStringsResolver;
    private readonly IApplicationLinkService _applicationLinkService;
    private readonly IDialogViewer _dialogViewer;
    private readonly ILanguageService _languageService;
    /// <summary>
    /// Last state set by UpdateLoadingStatus, which a repeated Initialize re-posts to the view.
    /// </summary>
    private bool _loading;
    /// <summary>
    /// Holds the current initialization run, so that overlapping Initialize calls share it instead
    /// of loading twice.
    /// </summary>
    private Task? _initializationTask;

    public OrganizationViewPresenter(IOrganizationViewQuerist querist, IOrganizationViewMutator mutator,
        ILogoManager logoManager, ILogOutInvoker logOutInvoker, ITranslatedStringsResolver translatedStringsResolver,
        IApplicationLinkService applicationLinkService, IDialogViewer dialogViewer, ILanguageService languageService,
        IUIThreadRunner uiThreadRunner, PresenterActionFactory presenterActionFactory)
        : base(uiThreadRunner, presenterActionFactory)
    {
        _querist = querist;
        _mutator = mutator;
        _logoManager = logoManager;
        _logOutInvoker = logOutInvoker;
        _translatedStringsResolver = translatedStringsResolver;
        _applicationLinkService = applicationLinkService;
        _dialogViewer = dialogViewer;
        _languageService = languageService;

        // Only organization selection gets this policy, which forwards its busy status to the
        // view.
        var loadMaskPolicy = new LoadMaskPresenterActionPolicy(status =>
            View.Post(v => v.UpdateLoadingStatus(status)));

        OnInitialize = CreateAction(Initialize);
        OnLogOut = CreateAction(LogOut);
        OnOrganizationSelected = CreateAction<OrganizationId>(OrganizationSelected, loadMaskPolicy);
        OnSearch = CreateCoalescingAction<string>(Search);
    }

    public IPresenterAction OnInitialize { get; }

    public IPresenterAction OnLogOut { get; }

    public IPresenterAction<OrganizationId> OnOrganizationSelected { get; }

    public IPresenterAction<string> OnSearch { get; }

    private Task Initialize()
    {
        // While a previous run is still in flight, the caller gets that same task and the view is
        // told the current loading state. A completed or missing task starts a fresh run.
        var task = _initializationTask;
        if (task != null && !task.IsCompleted)
        {
            View.Post(v => v.UpdateLoadingStatus(_loading));
            return _initializationTask!;
        }

        _initializationTask = task = WhileLoading(async () =>
        {
            await _mutator.LoadEnvironments();
            _logoManager.Subscribe(OnLogoCompleted);
            _logoManager.StartDownloadOfLogos(_querist.OrganizationIds, false);
            View.Post(view => view.Started(new OrganizationCollection(_querist),
                _logoManager.IsLoadingComplete()));

            // The linked organization opens only when the link result exists, holds a Left value
            // and is in the MayTransition state. Its link event is passed on so that a cancelled
            // dialog can mark it handled.
            if ((await _applicationLinkService.TryProcessAppLink(null)).TryGetValue(out var linkResult)
                && linkResult.Left().TryGetValue(out var info) && info.TransitionState ==
                ApplicationLinkTransitionState.MayTransition)
            {
                View.Post(v => v.UpdateLoadingStatus(true));
                await OrganizationSelected(info.Organization, info.LinkEvent);
            }
        });
        return task;
    }

    private Task OrganizationSelected(OrganizationId organizationId) =>
        OrganizationSelected(organizationId, null);

    private async Task OrganizationSelected(OrganizationId organizationId, LinkEvent? linkEvent)
    {
        // Languages are refreshed before any branch, including the hand-off to the environment
        // selector.
        await _languageService.RefreshOrganizationLanguages(organizationId);
        
        if (!_querist.HasSingleEnvironment(organizationId))
        {
            View.Post(view => view.TransitionToEnvironmentSelector(organizationId));
            return;
        }

        var strings = _translatedStringsResolver.Resolve<IOrganizationViewStrings>();
        var syncStatusQuery = await _querist.GetSyncWorkStatus();
        Action? onPositive = null;
        // When sync is ongoing or work is pending, the method returns as soon as the dialog is
        // shown. The switch then happens only through onPositive, and the other callback marks any
        // link event handled. Any other status switches at once and is awaited.
        switch (syncStatusQuery)
        {
            case SyncWorkStatus.SyncOngoing:
                onPositive = () => PerformChangeOrganization(organizationId);
                _dialogViewer.ShowQuestionDialog(strings.WorkItemsSyncingInProgressWarningTitle,
                    strings.WorkItemsSyncingSwitchOrganizationWarning, true, strings.Cancel, strings.SwitchAnyway,
                    () => linkEvent?.SetHandled(), onPositive, false);
                break;
            case SyncWorkStatus.PendingExists:
                onPositive = () => PerformChangeOrganization(organizationId);
                _dialogViewer.ShowQuestionDialog(strings.WorkItemsPendingWarningTitle,
                    strings.WorkItemsPendingWarning, true, strings.Cancel, strings.SwitchAnyway,
                    () => linkEvent?.SetHandled(), onPositive, false);
                break;
            default:
                await PerformChangeOrganization(organizationId);
                break;
        }
    }

    private Task PerformChangeOrganization(OrganizationId organizationId)
    {
        return WhileLoading(async () =>
        {
            await _mutator.SelectOrganization(organizationId);
            View.Post(view => view.TransitionToHomeView());
        });
    }

    /// <summary>
    /// Each search builds a new collection from the querist filtered by the text, and sends the
    /// text along with it.
    /// </summary>
    private void Search(string text)
    {
        View.Post(view => view.SearchResult(new OrganizationCollection(_querist, text), text));
    }

    private void LogOut()
    {
        var strings = _translatedStringsResolver.Resolve<IProfileViewStrings>();
        // The dialog gets Logout and a no-op as its two callbacks, so only Logout has an effect.
        _dialogViewer.ShowQuestionDialog(strings.ConfirmLogout, strings.AreYouSure, true, strings.Yes, strings.No,
            Logout, Fun.Nop, true);
    }

    private void Logout() =>
        _logOutInvoker.OnLogOut
            .WithCompletionAction(() => View.Post(view => view.TransitionToLoginView()))
            .Run();

    private void OnLogoCompleted(OrganizationId organizationId) =>
        View.Post(view => view.OnLogoChanged(organizationId, _logoManager.IsLoadingComplete()));

    private void UpdateLoadingStatus(bool status)
    {
        _loading = status;
        View.Post(view => view.UpdateLoadingStatus(status));
    }

    /// <summary>
    /// The finally block clears the loading state even when the task throws, so the indicator is
    /// switched off after a failure too.
    /// </summary>
    private async Task WhileLoading(Func<Task> task)
    {
        try
        {
            UpdateLoadingStatus(true);
            await task();
        }
        finally
        {
            UpdateLoadingStatus(false);
        }
    }
}
