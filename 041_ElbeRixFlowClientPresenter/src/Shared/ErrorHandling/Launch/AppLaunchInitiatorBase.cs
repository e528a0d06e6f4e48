/*
 * Turns a launch outcome into a starter-state record and a screen transition, and reacts to
 * unhandled launch errors. Subclasses supply the starter view, the busy switch and each concrete
 * transition. OnLaunched records in the shared IExecutionStarterState which view started the
 * launch, along with the package and inbox reference when the outcome carries them, and then calls
 * the matching transition. TryHandleUnhandled tells the caller whether an error type was dealt
 * with here. For expired but allowed data it asks the user whether to retry.
 */
using Client.Glossary;
using ElbeRix.Framework;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;

internal abstract class AppLaunchInitiatorBase : IAppLaunchInitiator
{
    private readonly IExecutionStarterState _starterState;
    private readonly IDialogViewer _dialogViewer;
    private readonly IAppLaunchInitiatorStrings _strings;

    protected abstract ExecutionStarterView StarterView { get; }
    public abstract void SetBusy(bool isBusy);
    protected abstract void TransitionToExecution(ExecutionId executionId);
    protected abstract void TransitionToNavApp(AppVersionReference appRef, ApplicationPackageId packageId);
    protected abstract void TransitionToInbox(InboxTransition transition);
    protected abstract void TransitionToInboxTaskExecution(AppVersionReference appRef, ExecutionId executionId);

    protected AppLaunchInitiatorBase(
        IExecutionStarterState starterState,
        IDialogViewer dialogViewer,
        ITranslatedStringsResolver translatedStringsResolver)
    {
        _starterState = starterState;
        _dialogViewer = dialogViewer;
        // The strings are resolved once here, so the dialog texts are fixed for the lifetime of
        // the instance.
        _strings = translatedStringsResolver.Resolve<IAppLaunchInitiatorStrings>();
    }

    /// <summary>
    /// The cancel button of the expired-data dialog does nothing by default. A subclass overrides
    /// this to react to a refusal.
    /// </summary>
    protected virtual Action OnExpiredDataDialogNegative => Fun.Nop;

    /// <summary>
    /// By default a failed launch is ignored here; subclasses override this to show or record the
    /// failure.
    /// </summary>
    public virtual void OnLaunchFailed(LaunchRequest request, IFailureConsequence failure)
    {
        Fun.Nop();
    }

    public void OnLaunched(AppLaunchOutcome outcome)
    {
        switch (outcome)
        {
            // Sequential app: the package is recorded with no inbox reference, then execution
            // opens.
            case AppLaunchOutcome.SequentialAppPrepared p:
                _starterState.SetStarter(StarterView, new Some<ApplicationPackageId>(p.PackageId), Actually.No<AppVersionReference>());
                TransitionToExecution(p.ExecutionId);
                break;
            // A verified navigation app leaves the starter state untouched and only transitions.
            case AppLaunchOutcome.NavAppVerified v:
                TransitionToNavApp(v.AppRef, v.PackageId);
                break;
            case AppLaunchOutcome.InboxOpened o:
                _starterState.SetStarter(StarterView, new Some<ApplicationPackageId>(o.PackageId), new Some<AppVersionReference>(o.InboxRef));
                TransitionToInbox(new InboxTransition(o.InboxRef, InboxTransitionContext.OpenInbox));
                break;
            // A script run records neither a package nor an inbox reference.
            case AppLaunchOutcome.ScriptRun r:
                _starterState.SetStarter(StarterView, Actually.No<ApplicationPackageId>(), Actually.No<AppVersionReference>());
                TransitionToExecution(r.ExecutionId);
                break;
            // An inbox task records both the package and the inbox reference before the task
            // execution opens. An outcome type not matched by any case is silently ignored.
            case AppLaunchOutcome.InboxTaskPrepared t:
                _starterState.SetStarter(StarterView, new Some<ApplicationPackageId>(t.PackageId), t.InboxRef.ToSome());
                TransitionToInboxTaskExecution(t.InboxRef, t.ExecutionId);
                break;
        }
    }

    /// <summary>
    /// True means the error was handled here and the caller should stop. None counts as handled
    /// with nothing to do. NotLatestVersionOfApplication and any other type return false so the
    /// caller handles them.
    /// </summary>
    public virtual bool TryHandleUnhandled(UnhandledErrorType type, Func<AppLaunchRetryConfig, Task> retry)
    {
        switch (type)
        {
            case UnhandledErrorType.None:
                return true;
            case UnhandledErrorType.ExpiredButAllowed:
                ShowExpiredDataDialog(retry);
                return true;
            case UnhandledErrorType.NotLatestVersionOfApplication:
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Confirming the dialog calls retry with a config built from true; cancelling runs
    /// OnExpiredDataDialogNegative.
    /// </summary>
    private void ShowExpiredDataDialog(Func<AppLaunchRetryConfig, Task> retry)
    {
        _dialogViewer.ShowQuestionDialog(
            _strings.ExpiredLocalData,
            _strings.ExpiredAppAllowExpiredMessage,
            true,
            _strings.Run,
            _strings.Cancel,
            () => retry(new AppLaunchRetryConfig(true)),
            OnExpiredDataDialogNegative,
            true);
    }
}
