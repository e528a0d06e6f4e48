/*
 * Runs one workflow execution on its page: it builds the presenter for the current user or join
 * step, shows it with the workflow's pinned steps, and handles moving forward, back, pausing,
 * quitting, reloading and ending. Control usually enters through Initialize, which either ends a
 * finished workflow, authenticates and enters the first step, or rebinds a running one. Each
 * forward move goes through MoveForward: it stops triggers, optionally re-authenticates, asks the
 * mutator to advance, restarts triggers, then rebuilds the step presenter via
 * UpdateViewWithCurrentStep or ends the workflow. _stepPresenter and _stepInstanceId identify the
 * shown step, and callbacks from steps, triggers and auto-forward timers compare their id against
 * it to drop stale requests. The transition overlay's IsShowing flag serves as a busy flag that
 * keeps moves and reloads from overlapping.
 */
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Execution.BLE.Status;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Authentication;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Flow.Client.Presenter.Values;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    /// <summary>
    /// Page presenter for the execution view; it also receives external-app deep-link results and
    /// handles start errors by closing the execution.
    /// </summary>
    public class ExecutionViewPresenter : PagePresenter<IExecutionView>, IExecutionViewPresenter, IDeepLinkReceiver, IStartErrorHandler
    {
        private readonly TransitionPresenter _transitionPresenter;
        private readonly BleStatusBarPresenter _bleStatusBarPresenter;
        private readonly IPinnedStepMemory _pinnedStepMemory;
        private readonly ISubscribableAsync _aborted;
        private readonly IFeedbackService _checkpointFeedbackService;
        private readonly IFeedbackService _errorFeedbackService;
        private readonly IExternalHandlingService _externalHandlingService;
        private readonly IDeepLinkService _deepLinkService;
        private readonly IPreferences _preferences;
        private readonly IRequestReloadState _requestReloadState;
        private readonly IExecutionQuerist _querist;
        private readonly IExecutionMutator<CommandResult> _mutator;
        private readonly IUIThreadRunner _uiThreadRunner;
        private readonly IExecutionStrings _executionStrings;
        private readonly IUserStepStrings _userStepStrings;
        private readonly IJoinStepStrings _joinStepStrings;
        /// <summary>
        /// Buffer of pinned steps the mutator reports during a move; UpdateViewWithCurrentStep
        /// hands them to the view and then empties the buffer.
        /// </summary>
        private readonly List<IPinnedStepQuerist> _pinnedSteps;
        private readonly IExecutionSessionSaver _executionSessionSaver;
        private readonly IAuthenticationService _authenticationService;
        private readonly IDialogViewer _dialogViewer;
        private readonly ControlPresenterModes _controlPresenterModes;
        private readonly UserType _userType;
        private readonly RunMode _runMode;
        private readonly IScannerListener _scannerListener;
        private readonly ICameraScannerService _cameraScannerService;
        /// <summary>
        /// None before the first bind and after Clear; Left holds a user step presenter, Right a
        /// join step presenter.
        /// </summary>
        private IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> _stepPresenter = Actually.No<Either<IUserStepPresenter, IJoinStepPresenter>>();
        /// <summary>
        /// Id of the step whose presenter is shown, or StepInstanceId.Null when no step is current;
        /// MoveForward and ProcessAutoForward ignore requests carrying any other id.
        /// </summary>
        private StepInstanceId _stepInstanceId = StepInstanceId.Null;
        /// <summary>
        /// Set once Initialize has seen the workflow at its end, so repeated Initialize calls run
        /// WorkflowEnded only once.
        /// </summary>
        private bool _isEnding = false;

        public ExecutionViewPresenter(
            IExecutionQuerist querist,
            IExecutionMutator<CommandResult> mutator,
            IUIThreadRunner uiThreadRunner,
            IExecutionStrings executionStrings,
            IUserStepStrings userStepStrings,
            IJoinStepStrings joinStepStrings,
            ISubscribable<GridInstanceId> gridShowAllReceiver,
            ISubscribable<GridInstanceId, GridRowId> gridOpenRowReceiver,
            ISubscribable<ListSelectionInstanceId> listSelectionOpenListReceiver,
            ISubscribable<SignatureInstanceId> openSignatureReceiver,
            ISubscribable<CameraInstanceId> openCameraAnnotationReceiver,
            ISubscribable<Guid, FileExtensionType> openGalleryAnnotationReceiver,
            ISubscribable<Guid> openSubworkflowReceiver,
            ISubscribable<Guid> openErrandListReceiver,
            IExecutionSessionSaver executionSessionSaver,
            IPinnedStepMemory pinnedStepMemory,
            ISubscribableAsync aborted,
            IFeedbackService checkpointFeedbackService,
            IFeedbackService errorFeedbackService,
            IExternalHandlingService externalHandlingService,
            IDeepLinkService deepLinkService,
            IPreferences preferences,
            IBluetoothConnectionServiceState bluetoothServiceState,
            ISubscribable pickDeviceSubscribable,
            IRequestReloadState requestReloadState,
            IAuthenticationService authenticationService,
            IDialogViewer dialogViewer,
            ControlPresenterModes controlPresenterModes,
            UserType userType,
            RunMode runMode,
            IScannerListener scannerListener,
            ICameraScannerService cameraScannerService)
        {
            _querist = querist;
            _mutator = mutator;
            _uiThreadRunner = uiThreadRunner;
            _executionStrings = executionStrings;
            _userStepStrings = userStepStrings;
            _joinStepStrings = joinStepStrings;
            _executionSessionSaver = executionSessionSaver;
            _pinnedStepMemory = pinnedStepMemory;
            _aborted = aborted;
            _checkpointFeedbackService = checkpointFeedbackService;
            _errorFeedbackService = errorFeedbackService;
            _externalHandlingService = externalHandlingService;
            _deepLinkService = deepLinkService;
            _preferences = preferences;
            _requestReloadState = requestReloadState;
            _authenticationService = authenticationService;
            _dialogViewer = dialogViewer;
            _controlPresenterModes = controlPresenterModes;
            _userType = userType;
            _runMode = runMode;
            _scannerListener = scannerListener;
            _cameraScannerService = cameraScannerService;

            // Each view-facing command wraps one of the private handlers below; the view invokes
            // them on lifecycle events and user actions.
            OnInitialize = new ActionStartableCommand(Initialize);
            OnPause = new UICommand(Pause);
            OnExit = new UICommand<IDialogViewer, ILoadMask>(AskToQuit);
            OnGoBack = new UICommand(GoBack);
            OnDeviceBack = new UICommand<IDialogViewer, ILoadMask>(DeviceBack);
            OnOpenedPinStep = new ActionStartableCommand<PinnedStepId>(OpenedPinStep);
            OnClosedPinnedStep = new ActionStartableCommand(ClosedPinnedStep);
            OnTogglePinnedStepSize = new ActionStartableCommand(ToggledPinnedStep);
            OnDeepLinkChecker = new ActionStartableCommand(DeepLinkChecker);
            OnReload = new ActionStartableCommand(Reload);
            OnStarted = new ActionStartableCommand(Started);
            OnRequestCameraScanner = new UICommand(RequestCameraScanner);

            // Overlay shown during moves, authentication and reloads; its IsShowing flag is
            // checked by Initialize, BindView, MoveForward, DeviceBack and Reload.
            _transitionPresenter = new TransitionPresenter(uiThreadRunner);
            // The status bar starts from the current Bluetooth state and asks the view to show the
            // device picker when a device must be chosen, as the pick-device subscription below
            // also does.
            _bleStatusBarPresenter = new BleStatusBarPresenter(
                bluetoothServiceState.CurrentState(),
                bluetoothServiceState,
                () => View.Post(v => v.ShowBleDevicePicker()),
                _uiThreadRunner);
            pickDeviceSubscribable.Subscribe(() => View.Post(v => v.ShowBleDevicePicker()));
            _pinnedSteps = new List<IPinnedStepQuerist>();

            // On abort the execution is paused, then aborted gets a no-op handler; Clear makes the
            // same Subscribe call.
            _aborted.Subscribe(async () =>
            {
                await mutator.Pause();
                aborted.Subscribe(() => Task.CompletedTask);
            });

            // Control events raised inside step presenters are routed to the view navigation
            // handlers near the end of this class.
            gridShowAllReceiver.Subscribe(GridShowAll);
            gridOpenRowReceiver.Subscribe(GridOpenRow);
            listSelectionOpenListReceiver.Subscribe(ListSelectionOpenList);
            openSubworkflowReceiver.Subscribe(OpenSubworkflow);
            openErrandListReceiver.Subscribe(OpenErrandList);
            openSignatureReceiver.Subscribe(OpenSignature);
            openCameraAnnotationReceiver.Subscribe(AnnotationOpen);
            openGalleryAnnotationReceiver.Subscribe(AnnotationOpen);
        }

        public IStartableCommand OnInitialize { get; }
        public IStartableCommand OnStarted { get; }
        public IUICommand OnRequestCameraScanner { get; }

        public IUICommand OnPause { get; }

        public IUICommand<IDialogViewer, ILoadMask> OnExit { get; }
        public IUICommand<IDialogViewer, ILoadMask> OnDeviceBack { get; }
        public IUICommand OnGoBack { get; }
        public IStartableCommand<PinnedStepId> OnOpenedPinStep { get; }
        public IStartableCommand OnClosedPinnedStep { get; }
        public IStartableCommand OnTogglePinnedStepSize { get; }
        public IStartableCommand OnReload { get; }
        public IStartableCommand OnDeepLinkChecker { get; }

        /// <summary>
        /// Three paths: at the end the workflow is ended and nothing is bound; at the beginning the
        /// first step is entered, with authentication first if required; otherwise the running step
        /// is rebound and pending deep links are checked.
        /// </summary>
        private void Initialize()
        {
            if (_querist.IsAtEnd())
            {
                // WorkflowEnded is not awaited here; _isEnding keeps a second Initialize from
                // starting it again.
                if (!_isEnding)
                {
                    WorkflowEnded(_querist.LinkedWorkflow(this));
                }

                _isEnding = true;
                return;
            }

            BindView();

            // The overlay is shown while authenticating; on success MoveForward(Null) enters the
            // first step, which passes its id check only while _stepInstanceId is still Null.
            if (_querist.IsAtBeginning() && _authenticationService.RequiresAuthentication())
            {
                _authenticationService.Authenticate(
                 onStarting: () =>
                 {
                     _transitionPresenter.Show();
                     _transitionPresenter.PutProgressMessage("Processing authentications".ToSome());
                 },
                 onEnded: () =>
                 {
                     _transitionPresenter.Hide();
                     MoveForward(StepInstanceId.Null);
                 },
                 onError: async ex => await AuthenticationErrorOnInit(ex)
                );
                return;
            }
            else if (_querist.IsAtBeginning() && !_transitionPresenter.IsShowing)
            {
                MoveForward(StepInstanceId.Null);
                return;
            }

            // Mid-execution the page may be returning from an external app, so pending success or
            // failure links are delivered to Receive.
            _deepLinkService.Receive(this, DeepLinkType.ExternalAppResultFailure, DeepLinkType.ExternalAppResultSuccess);
        }

        /// <summary>
        /// Builds the step presenter only if none exists, then posts the full page state to the
        /// view; a banner color that fails to parse falls back to white.
        /// </summary>
        private void BindView()
        {
            if (_stepPresenter.IsNone())
            {
                CreateCurrentStepPresenter(ExecutionMovement.None);
            }

            var themeColor = ColorCode.Parse(_querist.ThemeColorHexCodeForBanner()).Otherwise(ColorCode.White);
            var workflowName = _querist.WorkflowName();
            var pinnedSteps = _querist.PinnedSteps().ToList();

            // Triggers run only while a real step is shown and no move is in progress; MoveForward
            // starts them itself after each move.
            if (!_querist.IsAtBeginning() && !_querist.IsAtEnd() && !_transitionPresenter.IsShowing)
            {
                StartTriggers();
            }

            View.Post(view =>
                view.Initialize(
                    _bleStatusBarPresenter,
                    _transitionPresenter,
                    _stepPresenter,
                    pinnedSteps.Select(CreatePinnedStepItem).ToList(),
                    _pinnedStepMemory.GetActivePinnedStep().Where(id => pinnedSteps.Any(step => step.Id().Equals(id))),
                    themeColor,
                    workflowName,
                    _userType,
                    _runMode,
                    _querist.CanPause(),
                    CanGoBack(),
                    _querist.CanQuit(),
                    _querist.CanReload(),
                    HasTriggerScanner(),
                    _pinnedStepMemory,
                    _preferences.ShowWorkflowAnimations,
                    _querist.IsSubworkflow(out var subworkflowType),
                    _querist.HasBleIntention()));
        }

        /// <summary>
        /// The scan button is offered only when the device has a camera scanner and the workflow
        /// allows scanning.
        /// </summary>
        private bool HasTriggerScanner()
        {
            return _cameraScannerService.IsCameraScannerAvailable() && _querist.CanScan();
        }

        private void DeepLinkChecker()
        {
            _deepLinkService.Receive(this, DeepLinkType.ExternalAppResultFailure, DeepLinkType.ExternalAppResultSuccess);
        }

        /// <summary>
        /// Builds a pinned step item whose presenter is created lazily from a read-only adapter;
        /// its forward and end callbacks are no-ops, and it gets null feedback and scanner
        /// listeners, so interacting with a pinned step never moves the execution.
        /// </summary>
        private PinnedStepItem CreatePinnedStepItem(IPinnedStepQuerist querist)
        {
            var adapter = new PinnedToUserStepAdapter(querist, _querist.ThemeColorCodeForButton());
            return new PinnedStepItem(
                querist,
                () => new UserStepPresenter(
                    adapter,
                    adapter,
                    _userStepStrings,
                    _ => Task.CompletedTask,
                    () => Task.CompletedTask,
                    false,
                    new NullFeedbackService(),
                    _controlPresenterModes, _uiThreadRunner, new NullScannerListener()));
        }

        /// <summary>
        /// At the end it returns None and leaves both fields untouched; otherwise it reads the
        /// state for the given movement and sets _stepInstanceId and _stepPresenter from the same
        /// current step, with Null and None when there is none.
        /// </summary>
        private IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> CreateCurrentStepPresenter(ExecutionMovement movement)
        {
            if (_querist.IsAtEnd())
            {
                return Actually.No<Either<IUserStepPresenter, IJoinStepPresenter>>();
            }

            var workFlowStateData = _querist.CurrentStateData(movement);
            _stepInstanceId = workFlowStateData.CurrentStep
                .Select(step => step
                    .Match(
                        userStep => userStep.Querist.StepInstanceIdentifier(),
                        joinStep => joinStep.Querist.StepInstanceIdentifier()))
                .Otherwise(StepInstanceId.Null);

            _stepPresenter = workFlowStateData.CurrentStep.Select(step =>
                step.Bimap(CreateUserStepPresenter, CreateJoinStepPresenter));

            return _stepPresenter;
        }

        /// <summary>
        /// The user step gets MoveForward as its forward callback and passes its own id, so a
        /// presenter for a step that is no longer current cannot advance the execution.
        /// </summary>
        private IUserStepPresenter CreateUserStepPresenter(UserStepData data)
        {
            return new UserStepPresenter(
                data.Querist,
                data.Mutator,
                _userStepStrings,
                MoveForward,
                () => WorkflowEnded(Actually.No<LinkedWorkflowData>()),
                true,
                _errorFeedbackService,
                _controlPresenterModes,
                _uiThreadRunner,
                _scannerListener);
        }

        /// <summary>
        /// Join steps get the same id-checked forward callback but no end callback.
        /// </summary>
        private IJoinStepPresenter CreateJoinStepPresenter(JoinStepData data)
        {
            return new JoinStepPresenter(
                data.Querist,
                data.Mutator,
                _joinStepStrings,
                MoveForward);
        }

        /// <summary>
        /// The mutator reports checkpoints during a move; feedback is played and the checkpoint
        /// shown on the UI thread.
        /// </summary>
        private void PutCheckpointOnUiThread(string title, string text)
        {
            _uiThreadRunner.Run(() =>
            {
                _checkpointFeedbackService.Notify();
                View.Post(v => v.ShowCheckpoint(title, text));
            });
        }

        /// <summary>
        /// Progress messages from the mutator go to the overlay on the UI thread.
        /// </summary>
        private void PutProgressMessageOnUiThread(IMaybe<string> message)
        {
            _uiThreadRunner.Run(() => { _transitionPresenter.PutProgressMessage(message); });
        }

        /// <summary>
        /// Collected while the mutator moves forward; shown by the next UpdateViewWithCurrentStep.
        /// </summary>
        private void AddPinnedStep(IPinnedStepQuerist pinnedStep)
        {
            _pinnedSteps.Add(pinnedStep);
        }

        /// <summary>
        /// Removes every buffered pin whose id matches; ids not in the buffer are ignored.
        /// </summary>
        private void RemovePinnedSteps(IEnumerable<PinnedStepId> pinnedStepIds)
        {
            pinnedStepIds.ForEach(id => _pinnedSteps.RemoveAll(ps => ps.Id().Equals(id)));
        }

        /// <summary>
        /// Order matters: id check, stop triggers, end and busy checks, show overlay, authenticate,
        /// advance, restart triggers, update or end, hide overlay, then auto-forward from the new
        /// step.
        /// </summary>
        private async Task MoveForward(StepInstanceId fromStepId)
        {
            // Example: step A's presenter calls MoveForward(A) after the view has already advanced
            // to B; _stepInstanceId is B, so the call is dropped and the workflow is not advanced
            // twice.
            if (!fromStepId.Equals(_stepInstanceId))
            {
                return;
            }

            StopTriggers();

            if (_querist.IsAtEnd())
            {
                return;
            }

            // A showing overlay means another move or reload is running, so this request is
            // dropped.
            if (_transitionPresenter.IsShowing)
            {
                return;
            }

            _transitionPresenter.Clear();
            _transitionPresenter.Show();

            // A NotApplicable outcome cancels the move: triggers restart, the overlay hides and
            // the current step stays; any other outcome proceeds.
            if (_authenticationService.RequiresAuthentication())
            {
                var outcome = await _authenticationService.Authenticate(
                    onStarting: Fun.Nop,
                    onEnded: Fun.Nop,
                    onError: AuthenticationError);
                if (outcome == AuthenticationStatus.NotApplicable)
                {
                    StartTriggers();
                    _transitionPresenter.Hide();
                    return;
                }
            }

            // The mutator reports progress, checkpoints and pinned step additions and removals
            // through these callbacks while it advances.
            var result = await _mutator.MoveForward(
                PutProgressMessageOnUiThread,
                PutCheckpointOnUiThread,
                AddPinnedStep,
                RemovePinnedSteps);

            StartTriggers();

            // The end is checked before the result, so reaching the end ends the workflow and may
            // start a linked one whatever the result.
            if (_querist.IsAtEnd())
            {
                await WorkflowEnded(_querist.LinkedWorkflow(this));
            }
            else if (result.IsSuccess())
            {
                // No removals are passed here; removals during a forward move were already applied
                // to the buffer by RemovePinnedSteps.
                UpdateViewWithCurrentStep(ExecutionMovement.Forward, Enumerable.Empty<PinnedStepId>().ToList());
            }
            else
            {
                PlayErrorFeedback();
            }

            _transitionPresenter.Hide();
            // Uses the id just set by UpdateViewWithCurrentStep, so the new step can advance
            // itself.
            StartAutoForward(_stepInstanceId);
        }

        /// <summary>
        /// A camera scan is fed into the same scanner listener the steps use; a scan with no value
        /// does nothing.
        /// </summary>
        private async Task RequestCameraScanner()
        {
            if ((await _cameraScannerService.TryScan(CameraScanOverlay.Regular)).TryGetValue(out var scanResult))
            {
                _scannerListener.OnValue(scanResult);
            }
        }

        /// <summary>
        /// Each call builds a new Receiver; when a trigger fires, the step is refreshed without
        /// movement and auto-forward restarts. Failures appear as BLE data errors, and
        /// TriggerAuthenticateCheck lets the mutator require authentication.
        /// </summary>
        private void StartTriggers()
        {
            var receiver = new Receiver();
            receiver.Subscribe(() =>
            {
                UpdateViewWithCurrentStep(ExecutionMovement.None, new List<PinnedStepId>());
                StartAutoForward(_stepInstanceId);
            });

            _mutator.StartTriggers(receiver, HandleTriggerFailure, TriggerAuthenticateCheck);
        }

        /// <summary>
        /// Nothing happens when the step has no auto-forward value or was reached by going back, so
        /// returning to such a step does not push the user forward again; a positive value delays,
        /// zero or less moves at once.
        /// </summary>
        private void StartAutoForward(StepInstanceId stepInstanceId)
        {
            if (!_querist.AutoForwarding().TryGetValue(out var seconds) || _querist.LastMovement() == ExecutionMovement.Backward)
            {
                return;
            }

            if (seconds > 0)
            {
                DelayForward(stepInstanceId, seconds);
            }
            else
            {
                ProcessAutoForward(stepInstanceId);
            }
        }

        /// <summary>
        /// Waits on a background task, then ProcessAutoForward rechecks the id, so a timer started
        /// for a step the user has already left does nothing.
        /// </summary>
        private void DelayForward(StepInstanceId stepInstanceId, int delay)
        {
            Task.Run(async () =>
            {
                await Task.Delay(delay);
                ProcessAutoForward(stepInstanceId);
            });
        }

        /// <summary>
        /// Only user steps (Left) auto-forward; with a join step or no step this returns.
        /// </summary>
        private void ProcessAutoForward(StepInstanceId stepInstanceId)
        {
            if (_stepPresenter.Bind(s => s.Left()).IsNone())
            {
                return;
            }

            if (_stepInstanceId.Equals(stepInstanceId))
            {
                // The task is not awaited; MoveForward's own id and overlay checks stop duplicate
                // moves.
                _ = MoveForward(stepInstanceId);
            }
        }

        /// <summary>
        /// Returns true when no authentication is needed; otherwise only Success lets the trigger
        /// proceed.
        /// </summary>
        private async Task<bool> TriggerAuthenticateCheck()
        {
            if (!_authenticationService.RequiresAuthentication())
            {
                return true;
            }

            var outcome = await _authenticationService.Authenticate(Fun.Nop, Fun.Nop, AuthenticationError);
            return outcome == AuthenticationStatus.Success;
        }

        /// <summary>
        /// Trigger failure messages are shown as BLE data errors on the view.
        /// </summary>
        private void HandleTriggerFailure(string msg)
        {
            View.Post(view => view.ShowBleDataError(msg));
        }

        private void StopTriggers()
        {
            _mutator.StopTriggers();
        }

        private void PlayErrorFeedback()
        {
            _errorFeedbackService.Notify();
        }

        /// <summary>
        /// Builds the new presenter on the calling thread, then on the UI thread asks the view to
        /// drop removed pins, swap in the step and its button states, and add buffered pins; the
        /// buffer is then emptied so the same pins are not added twice.
        /// </summary>
        private void UpdateViewWithCurrentStep(ExecutionMovement movement, IReadOnlyCollection<PinnedStepId> pinnedStepsToRemove)
        {
            var currentStepPresenter = CreateCurrentStepPresenter(movement);
            _uiThreadRunner.Run(() =>
            {
                View.Post(view =>
                {
                    view.RemovePinnedSteps(pinnedStepsToRemove);
                    view.UpdateStep(
                        currentStepPresenter,
                        _querist.CanPause(),
                        CanGoBack(),
                        _querist.CanQuit(),
                        _querist.CanReload(),
                        HasTriggerScanner(),
                        _querist.HasBleIntention(),
                        movement);
                    view.AddPinnedSteps(_pinnedSteps.Select(CreatePinnedStepItem).ToList());
                });
                _pinnedSteps.Clear();
            });
        }

        /// <summary>
        /// Remembers which pinned step is open so BindView can reopen it.
        /// </summary>
        private void OpenedPinStep(PinnedStepId id)
        {
            _pinnedStepMemory.PutActivePinnedStep(id);
        }

        private void ClosedPinnedStep()
        {
            _pinnedStepMemory.PutNoActivePinnedStep();
        }

        /// <summary>
        /// Flips the stored size first so the view reads the new mode from memory.
        /// </summary>
        private void ToggledPinnedStep()
        {
            _pinnedStepMemory.PutPinnedStepSize();
            View.Post(v => v.PinnedStepDisplayModeChanged(_pinnedStepMemory));
        }

        /// <summary>
        /// Ignored while a move is running, except at the beginning. Subworkflows return to the
        /// previous view, asking first for creation subworkflows; otherwise the execution is paused
        /// if allowed, else the user is asked to quit.
        /// </summary>
        private async Task DeviceBack(IDialogViewer dialogViewer, ILoadMask loadMask)
        {
            if (!_querist.IsAtBeginning() && _transitionPresenter.IsShowing)
            {
                return;
            }

            if (_querist.IsSubworkflow(out var subworkflowType))
            {
                if (subworkflowType == SubworkflowType.Creation)
                {
                    dialogViewer.ShowQuestionDialog(_userStepStrings.Remove, _userStepStrings.RemoveSubTaskItem, true,
                        _userStepStrings.Yes,
                        _userStepStrings.No,
                        () => View.Post(v => v.TransitionToPreviousView()),
                        () => { });
                }
                else
                {
                    View.Post(v => v.TransitionToPreviousView());
                }
            }
            else if (_querist.CanPause())
            {
                await Pause();
            }
            else
            {
                await AskToQuit(dialogViewer, loadMask);
            }
        }

        private bool CanGoBack()
        {
            return _querist.CanGoBack();
        }

        /// <summary>
        /// Pauses, navigates home, saves the session and then clears state, stopping triggers and
        /// dropping the step presenter.
        /// </summary>
        private async Task Pause()
        {
            await _mutator.Pause();
            View.Post(view => view.TransitionToHomeView(_querist.InboxId(), _querist.WorkflowIdentity()));
            await _executionSessionSaver.SaveRunTimeSessionAsync();
            Clear();
        }

        /// <summary>
        /// Same sequence as Pause, but quits every level through QuitAll.
        /// </summary>
        private async Task Quit()
        {
            await _mutator.QuitAll();
            View.Post(view => view.TransitionToHomeView(_querist.InboxId(), _querist.WorkflowIdentity()));
            await _executionSessionSaver.SaveRunTimeSessionAsync();
            Clear();
        }

        /// <summary>
        /// Only shows the dialog and returns; Quit runs from the confirm action inside the load
        /// mask.
        /// </summary>
        private Task AskToQuit(IDialogViewer dialogViewer, ILoadMask loadMask)
        {
            dialogViewer.ShowQuestionDialog(_executionStrings.Quit, _executionStrings.QuitWorkflow, true, _executionStrings.Quit,
                _executionStrings.Cancel,
                () => new UICommand(Quit).InLoadMask(loadMask).Run(),
                () => { });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Quits locally, saves and clears; a linked workflow is then started and opened if it has
        /// an execution id, otherwise the execution view is closed.
        /// </summary>
        private async Task WorkflowEnded(IMaybe<LinkedWorkflowData> linked)
        {
            await _mutator.QuitLocal();
            await _executionSessionSaver.SaveRunTimeSessionAsync();
            Clear();

            if (linked.TryGetValue(out var linkedWorkflow))
            {
                await linkedWorkflow.Start();
                linkedWorkflow.ExecutionId().IfSome(id =>
                {
                    View.Post(view => { view.TransitionToLinkedWorkflowExecutionView(id); });
                });
            }
            else
            {
                CloseExecution();
            }
        }

        /// <summary>
        /// A parent execution is flagged for reload. Public and portal users and execute-only runs
        /// without a parent see the done view; all others return to the previous view.
        /// </summary>
        private void CloseExecution()
        {
            _querist.ParentExecutionId().IfSome(_requestReloadState.RequestReload);

            if (_userType == UserType.Public || _userType == UserType.Portal || _runMode == RunMode.ExecuteOnly)
            {
                if (_querist.ParentExecutionId().IsNone())
                {
                    View.Post((view) => { _uiThreadRunner.Run(view.TransitionToExecutionDoneView); });
                    return;
                }
            }

            View.Post((view) => { _uiThreadRunner.Run(view.TransitionToPreviousView); });
        }

        /// <summary>
        /// Going back from the first step quits; otherwise triggers pause around MoveBack, whose
        /// result lists the pins that step had added.
        /// </summary>
        private async Task GoBack()
        {
            if (_querist.IsAtFirstStep())
            {
                await Quit();
                return;
            }
            else if (!_querist.CanGoBack()) { return; }

            StopTriggers();

            var pinnedStepsToRemove = await _mutator.MoveBack();

            StartTriggers();

            UpdateViewWithCurrentStep(ExecutionMovement.Backward, pinnedStepsToRemove);
        }

        /// <summary>
        /// Skipped when reload is not allowed or a move is running; the finally block hides the
        /// overlay on every path, including a NotApplicable authentication and exceptions.
        /// Auto-forward restarts only after a successful reload.
        /// </summary>
        private async void Reload()
        {
            if (!_querist.CanReload()) { return; }
            if (_transitionPresenter.IsShowing) { return; }

            try
            {
                _transitionPresenter.Show();
                if (_authenticationService.RequiresAuthentication())
                {
                    var outcome = await _authenticationService.Authenticate(Fun.Nop, Fun.Nop, AuthenticationError);
                    if (outcome == AuthenticationStatus.NotApplicable)
                        return;
                }

                var result = await _mutator.Reload();
                if (result.IsSuccess())
                {
                    UpdateViewWithCurrentStep(ExecutionMovement.None, new List<PinnedStepId>());
                    StartAutoForward(_stepInstanceId);
                }
            }
            finally
            {
                _transitionPresenter.Hide();
            }
        }

        /// <summary>
        /// Stops triggers and drops the step presenter, so the next BindView builds a fresh one.
        /// </summary>
        private void Clear()
        {
            StopTriggers();
            _stepPresenter = Actually.No<Either<IUserStepPresenter, IJoinStepPresenter>>();
            _aborted.Subscribe(() => Task.CompletedTask);
        }

        /// <summary>
        /// The navigation handlers below only forward control events as view transitions.
        /// </summary>
        private void GridShowAll(GridInstanceId gridInstanceId)
        {
            View.Post(view => { view.TransitionToGridFullscreenView(gridInstanceId); });
        }

        private void GridOpenRow(GridInstanceId gridInstanceId, GridRowId rowId)
        {
            View.Post(view => { view.TransitionToGridRowView(gridInstanceId, rowId); });
        }

        private void ListSelectionOpenList(ListSelectionInstanceId instanceId)
        {
            View.Post(view => { view.TransitionToListSelectionListView(instanceId); });
        }

        private void OpenSignature(SignatureInstanceId instanceId)
        {
            View.Post(view => { view.TransitionToSignatureView(instanceId); });
        }

        private void AnnotationOpen(CameraInstanceId instanceId)
        {
            View.Post(view => { view.TransitionToAnnotationView(instanceId); });
        }

        private void AnnotationOpen(Guid id, FileExtensionType fileExtensionType)
        {
            View.Post(view => { view.TransitionToAnnotationView(id, fileExtensionType); });
        }

        private void OpenSubworkflow(Guid executionId)
        {
            View.Post(view => { view.TransitionToExecutionView(executionId); });
        }

        private void OpenErrandList(Guid errandId)
        {
            View.Post(view => { view.TransitionToErrandListView(errandId); });
        }

        /// <summary>
        /// If a reload was requested for this execution, such as by a subworkflow's CloseExecution,
        /// the execution reloads when the page starts.
        /// </summary>
        private void Started()
        {
            _requestReloadState.IfReloadRequested(_querist.ExecutionId(), Reload);
        }

        /// <summary>
        /// Only external-app result links are handled; the result goes to the external handling
        /// service with the current user step presenter, or None for a join step.
        /// </summary>
        public DeepLinkReceiverResult Receive(DeepLinkEvent deepLinkEvent)
        {
            if (deepLinkEvent.Type == DeepLinkType.ExternalAppResultFailure ||
                deepLinkEvent.Type == DeepLinkType.ExternalAppResultSuccess)
            {
                _uiThreadRunner.Run(() =>
                {
                    _externalHandlingService.DeepLinkResult(
                        deepLinkEvent.Type == DeepLinkType.ExternalAppResultSuccess,
                        deepLinkEvent.Parameters,
                        _stepPresenter.Bind(s => s.Left()));
                });

                return DeepLinkReceiverResult.Handled;
            }

            return DeepLinkReceiverResult.NotHandled;
        }

        /// <summary>
        /// The exception is not inspected; the execution view is simply closed.
        /// </summary>
        public void HandleStartError(Exception ex)
        {
            CloseExecution();
        }

        /// <summary>
        /// Used when authentication fails during Initialize: the dialog's only action quits, and
        /// this method does not return until that action has run.
        /// </summary>
        private async Task AuthenticationErrorOnInit(Exception ex)
        {
            _transitionPresenter.Hide();

            await EnsureView();

            var tcs = new TaskCompletionSource<bool>();

            _dialogViewer.ShowMessageDialog(
                ex.Message,
                Actually.No<string>(),
                new CommandStarter(new Command(async () =>
                {
                    await Quit();
                    tcs.TrySetResult(true);
                })).ToSome<IStartableCommand>());

            // To not leak authentication or common errors of this method
            // the view must not be dismissed until the error dialog is closed.
            await tcs.Task;
        }

        /// <summary>
        /// Shows the error with no dialog action and returns at once; the callers' outcome checks
        /// decide what happens next.
        /// </summary>
        private async Task AuthenticationError(Exception ex)
        {
            await EnsureView();

            _dialogViewer.ShowMessageDialog(
                ex.Message,
                Actually.No<string>(),
                Actually.No<IStartableCommand>());
        }
    }
}
