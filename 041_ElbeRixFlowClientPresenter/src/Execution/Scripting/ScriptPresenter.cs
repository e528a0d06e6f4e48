/*
 * Presents a script page: it loads the title, expression and checker into the view, runs or caches
 * the edited script, restores the default expression and leaves diagnostic mode. Each action is
 * built once in the constructor from a private method, and only Execute shows a busy mask. When a
 * diagnostic connection is present, the presenter is registered as its stopper while the view is
 * enrolled, and a stop from that connection closes the script view. A successful script-run launch
 * records a Home starter and moves the view to the new execution.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Scripting;

public class ScriptPresenter : PagePresenter<IScriptView>, IScriptPresenter, IDiagnosticConnectionStopListener
{
    private readonly IScriptQuerist _querist;
    private readonly IScriptMutator _mutator;
    private readonly IMaybe<IDiagnosticConnection> _diagnosticConnection;
    private readonly IExecutionStarterState _starterState;
    private readonly IExecutionRunState _runState;

    public ScriptPresenter(
        IScriptQuerist querist,
        IScriptMutator mutator,
        IUIThreadRunner threadRunner,
        IMaybe<IDiagnosticConnection> diagnosticConnection,
        IExecutionStarterState starterState,
        IExecutionRunState runState,
        PresenterActionFactory presenterActionFactory
    ) : base(threadRunner, presenterActionFactory)
    {
        _querist = querist;
        _mutator = mutator;
        _diagnosticConnection = diagnosticConnection;
        _starterState = starterState;
        _runState = runState;

        // The policy posts the busy status to the view, and only OnExecute is given it.
        var loadMaskPolicy = new LoadMaskPresenterActionPolicy(status => View.Post(v => v.SetBusyness(status)));
        OnInitialize = CreateAction(Initialize);
        OnExecute = CreateAction<string>(Execute, loadMaskPolicy);
        OnCache = CreateAction<string>(Cache);
        OnQuit = CreateAction(Quit);
        OnReset = CreateAction(Reset);
    }

    public IPresenterAction OnInitialize { get; }
    public IPresenterAction<string> OnExecute { get; }
    public IPresenterAction<string> OnCache { get; }
    public IPresenterAction OnQuit { get; }
    public IPresenterAction OnReset { get; }

    private async Task Initialize()
    {
        // The three queries run one after another, and the view receives all of their results in a
        // single Post.
        var title = await _querist.Title();
        var script = await _querist.Expression();
        var checker = await _querist.GetChecker();
        View.Post(view => view.Initialize(title, script, checker));
    }

    protected override void OnViewEnrolled()
    {
        // The presenter registers as stopper before reporting the session start, and it is removed
        // again when the view is unenrolled.
        if (_diagnosticConnection.TryGetValue(out var conn))
        {
            conn.SetStopper(this);
            conn.SessionStarted();
        }
    }

    protected override void OnViewUnenrolled()
    {
        if (_diagnosticConnection.TryGetValue(out var conn))
        {
            conn.RemoveStopper(this);
        }
    }

    /// <summary>
    /// Receives the launch callbacks for Execute. SetBusy does nothing here because busyness is
    /// shown through the load mask on OnExecute.
    /// </summary>
    private sealed class Initiator(ScriptPresenter presenter) : IAppLaunchInitiator
    {
        public void SetBusy(bool isBusy)
        {
        }

        public void OnLaunched(AppLaunchOutcome outcome)
        {
            // Other outcome kinds are ignored. The starter is set to Home with no package and no
            // version before the view moves to the execution.
            if (outcome is not AppLaunchOutcome.ScriptRun script) return;
            presenter._starterState.SetStarter(ExecutionStarterView.Home, Actually.No<ApplicationPackageId>(), Actually.No<AppVersionReference>());
            presenter.View.Post(view => view.OnTransitionToExecution(script.ExecutionId));
        }

        public void OnLaunchFailed(LaunchRequest request, IFailureConsequence failure)
        {
            Fun.Nop();
        }

        public bool TryHandleUnhandled(UnhandledErrorType type, Func<AppLaunchRetryConfig, Task> retry)
        {
            // Returning false declines every unhandled error type and never calls retry.
            return false;
        }
    }

    private Task Execute(string script)
    {
        return _mutator.ExecuteScript(script, new Initiator(this));
    }

    private Task Cache(string script)
    {
        return _mutator.CacheScript(script);
    }

    private async Task Reset()
    {
        var value = await _querist.GetDefaultExpression();
        View.Post(view => view.OnScriptReset(value));
    }

    private void Quit()
    {
        // This clears the diagnostic and execute-only flags from the run mode and closes the
        // session. Unlike CloseScriptView, it does not tell the view to close.
        _runState.RunMode = _runState.RunMode.RemoveDiagnosticAndExecuteOnly();
        _diagnosticConnection.IfSome(x => x.SessionClosed());
    }

    private void CloseScriptView()
    {
        _runState.RunMode = _runState.RunMode.RemoveDiagnosticAndExecuteOnly();
        View.Post(v => v.CloseScriptView());
    }

    /// <summary>
    /// This is reached through the connection once SetStopper has registered this presenter.
    /// </summary>
    public void SessionStopped()
    {
        CloseScriptView();
    }
}
