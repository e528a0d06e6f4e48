/*
 * Backs the screen that runs a workflow step by step, acting as the view half of an
 * IExecutionViewPresenter. The constructor builds the commands, registers itself with the
 * presenter and starts its initialization. The presenter then calls back through IExecutionView to
 * fill in the workflow state, swap the current user or join step, and add or remove pinned steps.
 * It also calls back to ask for navigation, which this class turns into events that the hosting UI
 * subscribes to. Pinned-step state is shared with an IPinnedStepMemory that is supplied in
 * Initialize, so members that read it depend on Initialize having run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Display;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionFullscreen;
using ElbeRix.Flow.Client.Presenter.ViewModels.Misc;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Execution.BLE.Status;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class ExecutionViewModel : ViewModel, IExecutionView
    {
        private readonly IExecutionViewPresenter _presenter;
        private readonly ITextMeasurerProvider _textMeasurerProvider;
        private readonly HomeTransitionState _homeTransitionState;
        private readonly GridCalculatedSizeState _gridSizer;
        private readonly IColumnSizeLookup _columnSizeLookup;
        /// <summary>
        /// Bound once to the provider's ScreenWidth method, so each user step view model queries
        /// the current width itself rather than holding a fixed number.
        /// </summary>
        private readonly Func<int> _getScreenWidth;

        /// <summary>
        /// Quit, pause, undo and device-back go through InLoadMask(this) around their presenter
        /// calls. Reload, pin toggling and pin closing call the presenter directly.
        /// </summary>
        private readonly Cmd<IDialogViewer> _quitCommand;
        private readonly Cmd _pauseCommand;
        private readonly Cmd _undoCommand;
        private readonly Cmd _togglePinnedStepCommand;
        private readonly Cmd _closePinnedStepCommand;
        private readonly Cmd _reloadCommand;
        private readonly Cmd<MeasureSpec> _setMeasureSpecsCommand;
        private readonly Cmd<IDialogViewer> _onDeviceBack;

        /// <summary>
        /// Set only in Initialize, and read only when the device-back command is built in the
        /// constructor.
        /// </summary>
        private bool _isSubworkflow;


        /// <summary>
        /// Each step slot is an IMaybe that starts empty. UpdateStep replaces the user and join
        /// slots, and Initialize fills the transition slot.
        /// </summary>
        public IMaybe<TransitionViewModel> TransitionViewModel { get; private set; } = Actually.No<TransitionViewModel>();
        public IMaybe<UserStepViewModel> UserStepViewModel { get; private set; } = Actually.No<UserStepViewModel>();
        public IMaybe<JoinStepViewModel> JoinStepViewModel { get; private set; } = Actually.No<JoinStepViewModel>();
        public ObservableCollection<PinnedStepViewModel> PinnedSteps { get; } = new ObservableCollection<PinnedStepViewModel>();
        public IMaybe<PinnedStepViewModel> CurrentPinnedStep { get; private set; } = Actually.No<PinnedStepViewModel>();

        /// <summary>
        /// Stays null until Initialize stores it. AddPinnedSteps checks for null, while HalfScreen
        /// and each pinned step's active-check lambda dereference it directly.
        /// </summary>
        IPinnedStepMemory _pinnedStepMemory;

        public ExecutionViewModel(
            IExecutionViewPresenter presenter,
            ITextMeasurerProvider textMeasurerProvider,
            IScreenWidthProvider screenWidthProvider,
            HomeTransitionState homeTransitionState,
            ScannerWedgeListenerMode wedgeListenerMode,
            GridCalculatedSizeState gridSizer,
            IColumnSizeLookup columnSizeLookup,
            IExecutionStrings strings,
            bool performanceMeasurementModeEnabled)
        {
            PerformanceMeasurementModeEnabled = performanceMeasurementModeEnabled;
            WedgeListenerMode = wedgeListenerMode;
            _presenter = presenter;
            _textMeasurerProvider = textMeasurerProvider;
            _homeTransitionState = homeTransitionState;
            _gridSizer = gridSizer;
            _columnSizeLookup = columnSizeLookup;
            Strings = strings;
            _getScreenWidth = screenWidthProvider.ScreenWidth;

            _quitCommand = new Cmd<IDialogViewer>(dialog => _presenter.OnExit.InLoadMask(this).Run(dialog, this));
            _pauseCommand = new Cmd(() => _presenter.OnPause.InLoadMask(this).Start());
            // Reload and undo are created with false and are switched later only by setting
            // Enabled in Initialize and UpdateStep.
            _reloadCommand = new Cmd(() => _presenter.OnReload.Start(), false);
            _undoCommand = new Cmd(() => _presenter.OnGoBack.InLoadMask(this).Start(), false);
            _togglePinnedStepCommand = new Cmd(() => _presenter.OnTogglePinnedStepSize.Start());
            // The selection is cleared before the presenter is told, and the change is raised last
            // so bindings see the empty value.
            _closePinnedStepCommand = new Cmd(() =>
            {
                CurrentPinnedStep = Actually.No<PinnedStepViewModel>();
                _presenter.OnClosedPinnedStep.Start();
                RaisePropertyChanged(nameof(CurrentPinnedStep));
            });
            // The measure spec reaches the width provider only when it is the concrete
            // ScreenWidthProvider. It is then passed to the current user step, if there is one, by
            // running that step's own SetMeasureSpecsCommand.
            _setMeasureSpecsCommand = new Cmd<MeasureSpec>(measureSpec =>
            {
                (screenWidthProvider as ScreenWidthProvider)?.SetMeasureSpecs(measureSpec);
                UserStepViewModel.IfSome(m => m.SetMeasureSpecsCommand.Execute(this));
            });


            // Enrol comes before OnInitialize.Start so the presenter already holds this view when
            // it begins calling back into it.
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();


            // Built after initialization has been started, so it captures whatever value
            // _isSubworkflow holds at that moment. Nothing later in this class changes that value
            // on the command.
            _onDeviceBack = new Cmd<IDialogViewer>(dialog => _presenter.OnDeviceBack.InLoadMask(this).Run(dialog, this), _isSubworkflow);
        }

        public string WorkflowName { get; private set; }
        public UserType UserType { get; private set; }
        public RunMode RunMode { get; private set; }
        public ScannerWedgeListenerMode WedgeListenerMode { get; }
        public bool PerformanceMeasurementModeEnabled { get; }
        public IExecutionStrings Strings { get; }



        /// <summary>
        /// Creates a new UserStepViewModel for every step update and every pinned-step content
        /// load. All of them share the same width source, text measurer, grid sizer and column
        /// lookup.
        /// </summary>
        UserStepViewModel CreateUserStepViewModel(IUserStepPresenter presenter) =>
            new UserStepViewModel(presenter, _getScreenWidth, _textMeasurerProvider, _gridSizer,_columnSizeLookup);

        /// <summary>
        /// The callback lets the join step view model make this view re-raise JoinStepViewModel
        /// when its own contents change.
        /// </summary>
        JoinStepViewModel CreateJoinStepViewModel(IJoinStepPresenter presenter) =>
            new JoinStepViewModel(presenter, () => RaisePropertyChanged(nameof(JoinStepViewModel)));

        /// <summary>
        /// The pinned step's user-step content is built lazily through the factory delegate from
        /// item.CreatePresenter(). Its active state is computed on demand by comparing the memory's
        /// active id with the item id, and is false when no id is active.
        /// </summary>
        PinnedStepViewModel CreatePinnedStepViewModel(PinnedStepItem item, Action clickAction)
        {
            return new PinnedStepViewModel(
                item.Id,
                item.IconString,
                item.PinnedColorCode,
                () => CreateUserStepViewModel(item.CreatePresenter()),
                clickAction,
                () =>_pinnedStepMemory.GetActivePinnedStep().SelectOrFalse(id => id.Equals(item.Id)));
        }

        /// <summary>
        /// Clicking the pin that is already open closes it, and clicking any other pin opens that
        /// one. For example, with pin A open, clicking B reports B as opened and makes B current.
        /// Clicking A again reports a close and clears the current pin. If the item is not in
        /// PinnedSteps, the presenter is still told it opened but CurrentPinnedStep ends up empty.
        /// </summary>
        private void TogglePinnedStep(PinnedStepItem item)
        {
            if (CurrentPinnedStep.TryGetValue(out var currentStep) && currentStep.Id.Equals(item.Id))
            {
                _presenter.OnClosedPinnedStep.Start();
                CurrentPinnedStep = Actually.No<PinnedStepViewModel>();
            }
            else
            {
                _presenter.OnOpenedPinStep.Start(item.Id);
                CurrentPinnedStep = PinnedSteps.FirstOrNone(s => s.Id.Equals(item.Id));
            }

            RaisePropertyChanged(nameof(CurrentPinnedStep));
        }

        /// <summary>
        /// Appends each item and makes it current if the memory reports it as the active pin,
        /// reloading its content. If several added items match the active id, the last one
        /// processed stays current.
        /// </summary>
        void IExecutionView.AddPinnedSteps(IReadOnlyList<PinnedStepItem> pinnedSteps)
        {
            foreach (var step in pinnedSteps)
            {
                var pinnedStep = CreatePinnedStepViewModel(step,
                    () => TogglePinnedStep(step));
                PinnedSteps.Add(pinnedStep);
                // The null check allows this to run before Initialize has supplied the memory, in
                // which case no pin is selected.
                if (_pinnedStepMemory != null &&
                    _pinnedStepMemory.GetActivePinnedStep().SelectOrFalse(x => x.Equals(step.Id)))
                {
                    CurrentPinnedStep = pinnedStep.ToSome();
                    CurrentPinnedStep.IfSome(x => x.ReloadPinnedContent());
                    RaisePropertyChanged(nameof(CurrentPinnedStep));
                }
            }
        }
        

        /// <summary>
        /// Sets up the transition area, banner, workflow identity, command flags and pin memory,
        /// then builds the pinned steps before showing the first step. Pinned steps are added here
        /// without the active-pin check that AddPinnedSteps uses. Instead, the active pin comes
        /// from the activePinnedStep argument and is matched only after PinnedSteps is filled.
        /// </summary>
        void IExecutionView.Initialize(IBleStatusBarPresenter statusBarPresenter,ITransitionPresenter transitionPresenter, IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> step, List<PinnedStepItem> pinnedSteps, IMaybe<PinnedStepId> activePinnedStep, ColorCode bannerColor, string workflowName, UserType userType, RunMode runMode, bool canPause, bool canGoBack, bool canQuit, bool canReload, bool canScan, IPinnedStepMemory pinnedStepMemory, bool useAnimations, bool isSubWorkflow, bool hasBleIntention)
        {
            TransitionViewModel = new Maybe<TransitionViewModel>(new TransitionViewModel(transitionPresenter, this, RaisePropertyChanged));

            BannerColor = bannerColor;

            WorkflowName = workflowName;
            UserType = userType;
            RunMode = runMode;
            _isSubworkflow = isSubWorkflow;

            _quitCommand.Enabled = canQuit;
            _undoCommand.Enabled = canGoBack;
            _reloadCommand.Enabled = canReload;

            _pinnedStepMemory = pinnedStepMemory;

            foreach (var pinnedStep in pinnedSteps)
            {
                PinnedSteps.Add(CreatePinnedStepViewModel(pinnedStep, () => TogglePinnedStep(pinnedStep)));
            }


            (this as IExecutionView).UpdateStep(step, canPause, canGoBack, canQuit, canReload, canScan, hasBleIntention, ExecutionMovement.Push);

            // If no pinned step carries the given id, CurrentPinnedStep becomes empty and nothing
            // is reloaded.
            if (activePinnedStep.TryGetValue(out var pinnedStepId))
            {
                CurrentPinnedStep = PinnedSteps.FirstOrNone(s => s.Id.Equals(pinnedStepId));
                CurrentPinnedStep.IfSome(x => x.ReloadPinnedContent());
            }
        }


        /// <summary>
        /// The Either chooses the slot: a Left presenter fills UserStepViewModel and a Right
        /// presenter fills JoinStepViewModel, so at most one of them holds a value. An empty step
        /// clears both. Both properties are raised on every call, even when their value is
        /// unchanged.
        /// </summary>
        void IExecutionView.UpdateStep(IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> step, bool canPause, bool canGoBack, bool canQuit, bool canReload, bool canScan, bool hasBleIntention, ExecutionMovement movement)
        {
            UserStepViewModel = step.Bind(e => e.Left()).Select(CreateUserStepViewModel);
            RaisePropertyChanged(nameof(UserStepViewModel));

            JoinStepViewModel = step.Bind(e => e.Right()).Select(CreateJoinStepViewModel);
            RaisePropertyChanged(nameof(JoinStepViewModel));

            _pauseCommand.Enabled = canPause;
            _quitCommand.Enabled = canQuit;
            _undoCommand.Enabled = canGoBack;
            _reloadCommand.Enabled = canReload;
        }

        /// <summary>
        /// The size itself is read from the stored memory by HalfScreen, so this only signals
        /// bindings to read it again.
        /// </summary>
        void IExecutionView.PinnedStepDisplayModeChanged(IPinnedStepMemory pinnedStepMemory)
        {
            RaisePropertyChanged(nameof(HalfScreen));
        }

        /// <summary>
        /// Ids that match no pinned step are skipped. Each id removes only the first pinned step
        /// that has it, and the current pin is cleared before it is taken out of the collection.
        /// </summary>
        void IExecutionView.RemovePinnedSteps(IReadOnlyCollection<PinnedStepId> pinnedStepIds)
        {
            foreach (var id in pinnedStepIds)
            {
                if (CurrentPinnedStep.TryGetValue(out var current) && current.Id.Equals(id))
                {
                    CurrentPinnedStep = Actually.No<PinnedStepViewModel>();
                    RaisePropertyChanged(nameof(CurrentPinnedStep));
                }

                if (PinnedSteps.FirstOrNone(p => p.Id.Equals(id)).TryGetValue(out var pinnedStep))
                {
                    PinnedSteps.Remove(pinnedStep);
                }
            }
        }

        /// <summary>
        /// As with every event raised below, the null-conditional Invoke makes this a no-op when
        /// nothing is subscribed.
        /// </summary>
        void IExecutionView.ShowCheckpoint(string title, string text)
        {
            DisplayCheckpoint?.Invoke(this, new CheckpointInformationEventArgs(title, text));
        }

        void IExecutionView.TransitionToErrandListView(Guid errandListId)
        {
            TransitionedToSubTaskDialog?.Invoke(this, new TransitionedToErrandListViewEventArgs(errandListId));
        }

        void IExecutionView.TransitionToExecutionView(Guid jobId)
        {
            TransitionedToSubworkflow?.Invoke(this, new TransitionedToSubworkflowExecutionViewEventArgs(jobId));
        }

        void IExecutionView.TransitionToGridRowView(GridInstanceId gridInstanceId, GridRowId gridRowId)
        {
            TransitionedToGridAddRowDetailView?.Invoke(this, new TransitionedToGridAddRowDetailViewEventArgs(gridInstanceId, gridRowId));
        }

        /// <summary>
        /// Existing home-transition state is kept when a menu identity is already recorded.
        /// Otherwise the inbox and workflow identity are stored with no menu, before subscribers
        /// are told to navigate.
        /// </summary>
        void IExecutionView.TransitionToHomeView(IMaybe<Guid> inboxId, Guid workflowIdentity)
        {
            if (!_homeTransitionState.MenuIdentity.TryGetValue(out var _))
            {
                _homeTransitionState.Set(inboxId, Actually.No<MenuId>(), workflowIdentity.ToSome());
            }

            TransitionedToHomeView?.Invoke(this, new TransitionedToHomeViewEventArgs(inboxId, workflowIdentity));
        }

        void IExecutionView.TransitionToListSelectionListView(ListSelectionInstanceId instanceId)
        {
            TransitionedToListSelectionView?.Invoke(this, new TransitionedToListSelectionViewEventArgs(instanceId));
        }

        void IExecutionView.TransitionToPreviousView()
        {
            TransitionedToPreviousView?.Invoke(this, EventArgs.Empty);
        }

        void IExecutionView.TransitionToExecutionDoneView()
        {
            TransitionedToExecutionDoneView?.Invoke(this, EventArgs.Empty);
        }

        void IExecutionView.TransitionToSignatureView(SignatureInstanceId instanceId)
        {
            TransitionedToSignatureView?.Invoke(this, new TransitionedToSignatureViewEventArgs(instanceId));
        }

        /// <summary>
        /// Both annotation overloads raise the same event: a camera instance goes in the Left case
        /// and a gallery file goes in the Right case.
        /// </summary>
        public void TransitionToAnnotationView(CameraInstanceId instanceId)
        {
            TransitionedToAnnotationView?.Invoke(this, new Either<TransitionedToCameraAnnotationViewEventArgs, TransitionedToGalleryFileAnnotationViewEventArgs>(new TransitionedToCameraAnnotationViewEventArgs(instanceId)));
        }

        public void TransitionToAnnotationView(Guid instanceId, FileExtensionType fileExtensionType)
        {
            TransitionedToAnnotationView?.Invoke(this, new Either<TransitionedToCameraAnnotationViewEventArgs, TransitionedToGalleryFileAnnotationViewEventArgs>(new TransitionedToGalleryFileAnnotationViewEventArgs(instanceId, fileExtensionType)));
        }

        void IExecutionView.TransitionToGridFullscreenView(GridInstanceId gridInstanceId)
        {
        }

        void IExecutionView.TransitionToLinkedWorkflowExecutionView(Guid jobId)
        {
            TransitionedToLinkedWorkflow?.Invoke(this, new TransitionedToLinkedExecutionEventArgs(jobId));
        }

        void IExecutionView.ShowBleDevicePicker()
        {
        }


        public void ShowBleDataError(string message)
        {
        }

        public event EventHandler<TransitionedToSubworkflowExecutionViewEventArgs>? TransitionedToSubworkflow;
        public event EventHandler<TransitionedToErrandListViewEventArgs>? TransitionedToSubTaskDialog;
        public event EventHandler<TransitionedToHomeViewEventArgs>? TransitionedToHomeView;
        public event EventHandler? TransitionedToPreviousView;
        public event EventHandler? TransitionedToExecutionDoneView;
        public event EventHandler<TransitionedToListSelectionViewEventArgs>? TransitionedToListSelectionView;
        public event EventHandler<TransitionedToGridAddRowDetailViewEventArgs>? TransitionedToGridAddRowDetailView;
        public event EventHandler<TransitionedToSignatureViewEventArgs>? TransitionedToSignatureView;
        /// <summary>
        /// Subscribers must check which side of the Either is set to tell a camera annotation from
        /// a gallery-file annotation.
        /// </summary>
        public event EventHandler<IEither<TransitionedToCameraAnnotationViewEventArgs, TransitionedToGalleryFileAnnotationViewEventArgs>>? TransitionedToAnnotationView;
        public event EventHandler<TransitionedToLinkedExecutionEventArgs>? TransitionedToLinkedWorkflow;
       

        public event EventHandler<CheckpointInformationEventArgs>? DisplayCheckpoint;

        public ICommand QuitCommand => _quitCommand;
        public ICommand PauseCommand => _pauseCommand;
        public ICommand UndoCommand => _undoCommand;
        public ICommand ReloadCommand => _reloadCommand;
        public ICommand SetMeasureSpecsCommand => _setMeasureSpecsCommand;
        public ICommand TogglePinnedStepCommand => _togglePinnedStepCommand;
        public ICommand ClosePinnedStepCommand => _closePinnedStepCommand;

        /// <summary>
        /// Reads the stored memory directly, so reading it before Initialize has supplied a memory
        /// throws a NullReferenceException.
        /// </summary>
        public bool HalfScreen => _pinnedStepMemory.GetPinnedStepSize();

        public ICommand OnDeviceBackCommand => _onDeviceBack;

        /// <summary>
        /// Set only in Initialize, and no change notification is raised for it.
        /// </summary>
        public ColorCode BannerColor { get; private set; }

    }
}
