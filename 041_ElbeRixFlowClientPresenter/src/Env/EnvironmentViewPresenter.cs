/*
 * Drives the environment-selection page: it loads environments, gives the view a filterable
 * collection, follows an incoming app link, and switches environment after warning about
 * unfinished sync work. Every view update goes through View.Post, and the loading flag and
 * in-flight initialization task are shared state across calls.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Link;
using ElbeRix.Flow.Client.Presenter.Profile;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Framework.Util;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Env;

public class EnvironmentViewPresenter : PagePresenter<IEnvironmentView>, IEnvironmentViewPresenter
{
    private readonly IEnvironmentViewQuerist _querist;
    private readonly IEnvironmentViewMutator _mutator;
    private readonly ILogOutInvoker _logOutInvoker;
    private readonly ITranslatedStringsResolver _translatedStringsResolver;
    private readonly IApplicationLinkService _applicationLinkService;
    private readonly IDialogViewer _dialogViewer;

    /// <summary>
    /// Last loading status set through UpdateLoadingStatus; it is replayed to the view when
    /// Initialize is re-entered during a load.
    /// </summary>
    private bool _loading;

    /// <summary>
    /// Pending or finished initialization; once completed, the next Initialize starts a fresh load.
    /// </summary>
    private Task? _initializationTask;

    public EnvironmentViewPresenter(
        IEnvironmentViewQuerist querist,
        IEnvironmentViewMutator mutator,
        ILogOutInvoker logOutInvoker,
        ITranslatedStringsResolver translatedStringsResolver,
        IApplicationLinkService applicationLinkService,
        IDialogViewer dialogViewer,
        IUIThreadRunner uiThreadRunner,
        PresenterActionFactory presenterActionFactory) : base(uiThreadRunner, presenterActionFactory)
    {
        _querist = querist;
        _mutator = mutator;
        _logOutInvoker = logOutInvoker;
        _translatedStringsResolver = translatedStringsResolver;
        _applicationLinkService = applicationLinkService;
        _dialogViewer = dialogViewer;

        // The policy gets a callback that posts each loading status change to the view; only the
        // environment-selection action uses it.
        var loadMaskPolicy = new LoadMaskPresenterActionPolicy(status =>
        {
            View.Post(v => { v.UpdateLoadingStatus(status); });
        });

        OnInitialize = CreateAction(Initialize);
        OnLogOut = CreateAction(LogOut);
        OnEnvironmentSelected =
            CreateAction<EnvironmentId>(EnvironmentSelected, loadMaskPolicy);
        OnSearch = CreateCoalescingAction<string>(Search);
    }

    public IPresenterAction OnInitialize { get; }

    public IPresenterAction OnLogOut { get; }

    public IPresenterAction<EnvironmentId> OnEnvironmentSelected { get; }

    public IPresenterAction<string> OnSearch { get; }

    private Task Initialize()
    {
        // A second call during a running load returns the same task and only re-sends the current
        // loading status, so environments are not loaded twice.
        if (_initializationTask is { IsCompleted: false })
        {
            View.Post(view => { view.UpdateLoadingStatus(_loading); });

            return _initializationTask;
        }

        return _initializationTask = WhileLoading(async () =>
        {
            await _mutator.LoadEnvironments();

            View.Post(view => { view.Initialize(new EnvironmentCollection(_querist)); });

            // Acts only when the link result has a value and its left side carries environment
            // info; otherwise initialization ends once the list is shown.
            if ((await _applicationLinkService.TryProcessAppLink(_querist.OrganizationId))
                .TryGetValue(out var val) && val.Left().TryGetValue(out var envInfo))
            {
                // Posted directly rather than through UpdateLoadingStatus; the surrounding
                // WhileLoading has already set the flag and clears it in its finally.
                View.Post(v => { v.UpdateLoadingStatus(true); });

                if (envInfo.TransitionState == ApplicationLinkTransitionState.TransitionToEnvironment)
                {
                    await EnvironmentSelected(envInfo.Environment, envInfo.LinkEvent);
                }
                else if (envInfo.TransitionState == ApplicationLinkTransitionState.TransitionToOrgSelector)
                {
                    View.Post(v => { v.TransitionToOrganizationSelectorView(); });
                }
            }
        });
    }

    private Task EnvironmentSelected(EnvironmentId environmentId)
    {
        return EnvironmentSelected(environmentId, null);
    }

    private async Task EnvironmentSelected(EnvironmentId environmentId, LinkEvent? linkEvent)
    {
        var strings = _translatedStringsResolver.Resolve<IEnvironmentViewStrings>();

        var syncStatus = await _querist.GetSyncWorkStatus();

        // SyncOngoing and PendingExists each open a confirmation dialog; any other status switches
        // at once with no dialog.
        if (syncStatus == SyncWorkStatus.SyncOngoing)
        {
            // The method returns as soon as the dialog is shown. The second callback runs the
            // switch; the first only marks the link event handled, and does nothing when there is
            // none.
            _dialogViewer.ShowQuestionDialog(
                strings.WorkItemsSyncingInProgressWarningTitle,
                strings.WorkItemsSyncingSwitchEnvironmentWarning,
                true,
                strings.Cancel, strings.SwitchAnyway,
                () => { linkEvent?.SetHandled(); },
                () => PerformChangeEnvironment(environmentId), false);
        }
        else if (syncStatus == SyncWorkStatus.PendingExists)
        {
            _dialogViewer.ShowQuestionDialog(
                strings.WorkItemsPendingWarningTitle,
                strings.WorkItemsPendingWarning,
                true,
                strings.Cancel, strings.SwitchAnyway,
                () => { linkEvent?.SetHandled(); },
                () => PerformChangeEnvironment(environmentId), false);
        }
        else
        {
            await PerformChangeEnvironment(environmentId);
        }
    }

    /// <summary>
    /// If SelectEnvironment throws, the home transition is skipped and WhileLoading still clears
    /// the loading flag.
    /// </summary>
    private Task PerformChangeEnvironment(EnvironmentId environmentId)
    {
        return WhileLoading(async () =>
        {
            await _mutator.SelectEnvironment(environmentId);

            View.Post(view => { view.TransitionToHomeView(); });
        });
    }

    private void Search(string text)
    {
        // A fresh collection is built per query, and filtering happens lazily when the view
        // enumerates Environments.
        View.Post(view => { view.SearchResults(new EnvironmentCollection(_querist, text), text); });
    }

    private void UpdateLoadingStatus(bool status)
    {
        _loading = status;

        View.Post(view => { view.UpdateLoadingStatus(status); });
    }

    private void LogOut()
    {
        var strings = _translatedStringsResolver.Resolve<IProfileViewStrings>();

        _dialogViewer.ShowQuestionDialog(strings.ConfirmLogout, strings.AreYouSure, true, strings.Yes, strings.No,
            Logout, Fun.Nop, true);
    }

    private void Logout()
    {
        // The login transition is posted only from the completion action, after the log-out action
        // finishes.
        _logOutInvoker.OnLogOut.WithCompletionAction(() => { View.Post(view => { view.TransitionToLoginView(); }); })
            .Start();
    }

    /// <summary>
    /// Sets loading to true, awaits the work, and clears loading in finally even when the work
    /// throws; the exception still reaches the caller. In nested use, as when Initialize calls
    /// PerformChangeEnvironment, the flag is cleared at the inner end and again at the outer.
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
