/*
 * Starts diagnostic sessions: it picks up a pending session request when initialized and receives
 * new ones through the querist's event, fetches the session setup, installs its breakpoints, and
 * then either hands a start-info to the view for script execution or ensures the app is loaded and
 * launches it or its inbox in diagnostic mode. An optional diagnostic connection handler, present
 * in diagnostic mode, has this presenter registered as its starter while the view is enrolled.
 * When an organization fails the session check, the handler is told of the mismatch; without a
 * handler, a dialog shows the error. Both start paths store the diagnostic-enabled setting before
 * going on. Launch progress and transitions come back through the nested Initiator, which posts
 * them to the view and clears breakpoints on most failures.
 */
using Client.Glossary;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Flow.Client.Presenter.Settings;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public class DiagnosticConnectionPresenter : PagePresenter<IDiagnosticConnectionView>,
                                             IDiagnosticConnectionPresenter,
                                             IDiagnosticConnectionStarter
{
    private readonly IExecutionStarterState                  _executionStarterState;
    private readonly IDiagnosticConnectionQuerist            _querist;
    /// <summary>
    /// Holds a value only when running in diagnostic mode; every use goes through TryGetValue, so
    /// an empty value just skips the handler steps.
    /// </summary>
    private readonly IMaybe<IDiagnosticConnectionHandler>    _diagnosticConnectionHandler;
    private readonly IApplicationLauncher                    _launcher;
    private readonly ITranslatedStringsResolver              _translatedStringsResolver;
    private readonly IDialogViewer                           _dialogViewer;
    private readonly IBreakpointService                        _breakpointService;
    private readonly ISettingsStore                            _settingsStore;
    private readonly ISettingsKeyCollection                    _keys;

    public DiagnosticConnectionPresenter(IMaybe<IDiagnosticConnectionHandler> diagnosticConnectionHandler,
                                         IApplicationLauncher                 launcher,
                                         IDiagnosticConnectionQuerist         querist,
                                         IExecutionStarterState               starterState,
                                         ITranslatedStringsResolver           translatedStringsResolver,
                                         IDialogViewer                        dialogViewer,
                                         IUIThreadRunner                      uiThreadRunner,
                                         IBreakpointService                     breakpointService,
                                         ISettingsStore                         settingsStore,
                                         ISettingsKeyCollection                 keys,
                                         PresenterActionFactory                 presenterActionFactory) : base(uiThreadRunner, presenterActionFactory)
    {
        _diagnosticConnectionHandler = diagnosticConnectionHandler;
        _launcher                    = launcher;
        _querist                     = querist;
        _executionStarterState        = starterState;

        _translatedStringsResolver = translatedStringsResolver;
        _dialogViewer              = dialogViewer;
        _breakpointService          = breakpointService;
        _settingsStore              = settingsStore;
        _keys                       = keys;

        // Initialize runs only through this action, which is built by the base class's
        // CreateAction.
        OnInitialize = CreateAction(Initialize);
    }

    public IPresenterAction OnInitialize { get; }

    private async Task Initialize()
    {
        // Picks up a request that was pending before this presenter started. The request is marked
        // handled before its data is read, so it is used up even when the data is a failure; that
        // failure is then shown as a dialog.
        var request = _querist.GetDiagnosticSessionRequest();
        if (request.TryGetValue(out var r))
        {
            r.SetHandled();
            if (r.GetDiagnosticSessionData().TryGetSuccessOrFailure(out var sessionId, out var error))
                await StartDiagnosticSession(sessionId);
            else
                _dialogViewer.ShowMessageDialog(error);
        }
    }

    protected override void OnViewEnrolled()
    {
        // If running in DiagnosticMode waiting for starting parameters
        if (_diagnosticConnectionHandler.TryGetValue(out var start))
        {
            // The starter is registered before starting parameters are requested, so the handler
            // already has a starter when it replies.
            start.SetStarter(this);
            start.RequestStartingParameters();
        }

        // The event is subscribed on enroll and removed on unenroll, so requests that arrive while
        // no view is enrolled are not handled here.
        _querist.OnNewSessionRequest += OnSessionRequest;
    }

    protected override void OnViewUnenrolled()
    {
        if (_diagnosticConnectionHandler.TryGetValue(out var start))
            start.RemoveStarter(this);

        _querist.OnNewSessionRequest -= OnSessionRequest;
    }

    private async Task StartDiagnosticSession(DiagnosticSessionId sessionId)
    {
        var setup = await _querist.FetchDebugSessionData(sessionId);
        if (setup.TryGetSuccessOrFailure(out var data, out var error))
        {
            // The breakpoint values replace the current set before either start path runs.
            _breakpointService.SetNewBreakpoints(data.Breakpoints.Select(x => x.Value).ToList());
            // Sessions that have start parameters, or that are for a component, go to the script
            // view along with their package and component versions; all other sessions are
            // launched as an app or an inbox.
            if (data.HasStartParameters || data.IsComponent)
                StartAppWithParameters(data.OrganizationId, data.Id, data.VersionId, data.PackageId, data.AssetVersions);
            else
                await StartAppOrInboxInternal(data.OrganizationId, data.Id, data.VersionId);
        }
        else
            _dialogViewer.ShowMessageDialog(error);
    }

    private void OnSessionRequest(object? sender, IDiagnosticSessionRequest newSessionRequest)
    {
        newSessionRequest.SetHandled();

        // The event handler is synchronous, so the session start is not awaited and keeps running
        // after the handler returns.
        if (newSessionRequest.GetDiagnosticSessionData().TryGetSuccessOrFailure(out var sessionId, out var error))
            StartDiagnosticSession(sessionId);
        else
            _dialogViewer.ShowMessageDialog(error);
    }

    public void StartAppWithParameters(OrganizationId orgId, AppId appId, AppVersion appVersion, ApplicationPackageId packageId,
                                       Dictionary<AppId, AppVersion> componentVersion)
    {
        if (HasErrors(orgId))
            return;

        // The flag is stored only once the organization check passes, and before the view
        // transition is posted.
        _settingsStore.PutBool(_keys.DiagnosticEnabledKey, true);
        View.Post(view => view.TransitionToScriptView(new DiagnosticStartInfo(appId, appVersion, packageId, componentVersion)));
    }

    public void StartAppOrInbox(OrganizationId organizationId, AppId appId, AppVersion appVersion)
    {
        StartAppOrInboxInternal(organizationId, appId, appVersion);
    }

    /// <summary>
    /// Returns true whenever the querist reports an invalid-session error for the organization, and
    /// callers stop on true. In diagnostic mode the handler receives the error as an authentication
    /// mismatch; otherwise a dialog shows it.
    /// </summary>
    private bool HasErrors(OrganizationId orgId)
    {
        if (_querist.GetInvalidSessionErrors(orgId).TryGetValue(out var error))
        {
            if (_diagnosticConnectionHandler.TryGetValue(out var start))
            {
                start.AuthenticationMismatch(error);
                return true;
            }

            // If we are not in diagnostic mode, just show the error we got
            _dialogViewer.ShowMessageDialog(error);
            return true;
        }

        return false;
    }

    private async Task StartAppOrInboxInternal(OrganizationId orgId, AppId appId, AppVersion appVersion)
    {
        if (HasErrors(orgId))
            return;

        _settingsStore.PutBool(_keys.DiagnosticEnabledKey, true);
        // The app must be loaded before IsInbox and GetAppArchitectureType are asked about it. A
        // failure ends the start, with a dialog only when the failure is an
        // ErrorMessageConsequence; other failures end it without any message.
        var responce = await _querist.EnsureAppLoaded(appId);
        if (responce.TryGetFailure(out var warning))
        {
            if (warning is ErrorMessageConsequence message)
                _dialogViewer.ShowMessageDialog(message.Message);
            return;
        }
        
        // Inbox apps open in the inbox view; other apps start with their version and architecture
        // type.
        if (_querist.IsInbox(appId))
            await _launcher.LaunchAsync(new LaunchRequest.OpenInboxInDiagnosticMode(appId), new Initiator(this));
        else
            await _launcher.LaunchAsync(new LaunchRequest.StartApplicationInDiagnosticMode(new AppVersionReference(appId, appVersion),
                                                                                           _querist.GetAppArchitectureType(appId)),
                                        new Initiator(this));
    }

    /// <summary>
    /// Adapts the base launch initiator to this presenter: transitions and busy state are posted to
    /// the view, and a negative answer on the expired-data dialog clears the breakpoints.
    /// </summary>
    private sealed class Initiator : AppLaunchInitiatorBase
    {
        private readonly DiagnosticConnectionPresenter _p;

        public Initiator(DiagnosticConnectionPresenter p) : base(p._executionStarterState, p._dialogViewer, p._translatedStringsResolver) { _p = p; }

        protected override ExecutionStarterView      StarterView              => ExecutionStarterView.Home;
        protected override Action                    OnExpiredDataDialogNegative => _p._breakpointService.ClearBreakPoints;

        public override void SetBusy(bool isBusy) => _p.View.Post(v => v.UpdateBusyness( isBusy));

        protected override void TransitionToExecution(ExecutionId executionId)
            => _p.View.Post(v => v.TransitionToExecutionView(executionId));

        protected override void TransitionToNavApp(AppVersionReference appRef, ApplicationPackageId packageId)
            => _p.View.Post(v => v.TransitionToNavAppExecutionView(appRef, packageId));

        protected override void TransitionToInbox(InboxTransition transition)
            => _p.View.Post(v => v.TransitionToInboxView(transition));

        protected override void TransitionToInboxTaskExecution(AppVersionReference appRef, ExecutionId executionId)
        {
            // We do nothing at the moment
        }

        public override void OnLaunchFailed(LaunchRequest request, IFailureConsequence failure)
        {
            // Breakpoints are kept only for an unhandled consequence of type ExpiredButAllowed;
            // any other launch failure clears them.
            if (failure is not UnhandledConsequence { Type: UnhandledErrorType.ExpiredButAllowed })
                _p._breakpointService.ClearBreakPoints();
        }
    }
}
