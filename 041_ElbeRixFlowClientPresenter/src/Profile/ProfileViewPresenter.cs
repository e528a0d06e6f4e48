/*
 * Drives the profile page: it posts the user's initials, name and email to the view, loads
 * customer environments when the page starts, and guards log-out with a confirmation dialog whose
 * wording depends on the sync state. Each public action wraps a private handler through
 * CreateAction, and every view update goes through View.Post. The organization and environment
 * change actions only request a transition from the view.
 */
using Client.Glossary;

using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.Profile;

public class ProfileViewPresenter : PagePresenter<IProfileView>, IProfileViewPresenter
{
    /// <summary>
    /// Set on the first Started call so environments are cleared only once per presenter instance;
    /// later starts reload without clearing.
    /// </summary>
    private bool _loaded;

    private readonly IProfileViewQuerist                  _querist;
    private readonly ILogOutInvoker                        _logOutInvoker;
    private readonly ITranslatedStringsResolver            _translatedStringsResolver;
    private readonly ICustomerEnvironmentServiceProvider _customerEnvironmentServiceProvider;
    private readonly IDialogViewer                        _dialogViewer;

    public ProfileViewPresenter(IProfileViewQuerist querist,
        ILogOutInvoker logOutInvoker,
        IUIThreadRunner uiThreadRunner,
        ITranslatedStringsResolver translatedStringsResolver,
        ICustomerEnvironmentServiceProvider customerEnvironmentServiceProvider,
        PresenterActionFactory presenterActionFactory, IDialogViewer dialogViewer)
        : base(uiThreadRunner, presenterActionFactory)
    {
        _querist                    = querist;
        _logOutInvoker              = logOutInvoker;
        _translatedStringsResolver  = translatedStringsResolver;
        _customerEnvironmentServiceProvider = customerEnvironmentServiceProvider;
        _dialogViewer               = dialogViewer;

        OnInitialize = CreateAction(Initialize);
        OnStarted    = CreateAction(Started);
        OnLogOut     = CreateAction<ILoadMask>(LogOut);
        OnOrganizationChange = CreateAction(PerformChangeOrganization);
        OnEnvironmentChange  = CreateAction(PerformChangeEnvironment);
    }

    public IPresenterAction OnInitialize { get; }
    public IPresenterAction OnStarted { get; }
    public IPresenterAction<ILoadMask> OnLogOut { get; }
    public IPresenterAction OnOrganizationChange { get; }
    public IPresenterAction OnEnvironmentChange { get; }

    private void Initialize()
    {
        // The querist is read inside the posted callback, so the values are those current when the
        // view runs it.
        View.Post(view => view.Initialized(_querist.UserInitials, _querist.UserName, _querist.Email));
    }

    private async Task Started()
    {
        if (!_loaded)
        {
            _loaded = true;
            _customerEnvironmentServiceProvider.ClearEnvironments();
        }

        // Runs on every start, so the flags for several organizations and environments come from
        // freshly loaded data.
        await _customerEnvironmentServiceProvider.LoadEnvironments();

        View.Post(view => view.Started(_querist.HasSeveralOrganizations(), _querist.HasSeveralEnvironments()));
    }

    private async Task LogOut(ILoadMask? loadMask)
    {
        IProfileViewStrings translations = _translatedStringsResolver.Resolve<IProfileViewStrings>();

        var syncWorkStatus = await _querist.GetSyncWorkStatus();

        // Pending work or an ongoing sync gets a warning where the first button cancels and the
        // second logs out; any other status gets a yes/no prompt where the first button logs out.
        switch (syncWorkStatus)
        {
            case SyncWorkStatus.PendingExists:
                _dialogViewer.ShowQuestionDialog
                (
                    translations.WorkItemsPendingWarningTitle,
                    translations.WorkItemsPendingWarning,
                    true,
                    translations.Cancel,
                    translations.LogOutAnyway,
                    Fun.Nop,
                    () => PerformLogOut(loadMask),
                    false
                );

                break;

            case SyncWorkStatus.SyncOngoing:
                _dialogViewer.ShowQuestionDialog
                (
                    translations.WorkItemsSyncingInProgressWarningTitle,
                    translations.WorkItemsSyncingLogoutWarning,
                    true,
                    translations.Cancel,
                    translations.LogOutAnyway,
                    Fun.Nop,
                    () => PerformLogOut(loadMask),
                    false
                );

                break;

            default:
                _dialogViewer.ShowQuestionDialog(
                    translations.ConfirmLogout,
                    translations.AreYouSure,
                    true, translations.Yes, translations.No,
                    () => PerformLogOut(loadMask), Fun.Nop,
                    false);
                break;
        }
    }

    /// <summary>
    /// Shows the optional load mask, runs the log-out action and hides the mask in a continuation
    /// that runs whether that task succeeds or faults; the task is not awaited, so this returns at
    /// once.
    /// </summary>
    private void PerformLogOut(ILoadMask? loadMask)
    {
        if (loadMask != null)
            View.Post(_ => loadMask.Show());

        _logOutInvoker.OnLogOut
        .Run()
        .ContinueWith(_ =>
        {
            if (loadMask != null)
                View.Post(_ => loadMask.Hide());
        });
    }

    /// <summary>
    /// Passes the current organization along with the transition to the environment selector.
    /// </summary>
    private void PerformChangeEnvironment()        => View.Post(view => view.TransitionToEnvironmentSelector(_querist.GetCurrentOrganization()));
    private void PerformChangeOrganization()      => View.Post(view => view.TransitionToOrganizationSelector());
}
