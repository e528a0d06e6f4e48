/*
 * Runs one workflow execution on screen: it shows the current step in a list, turns toolbar, key,
 * scan and pull-to-refresh input into presenter commands, and opens other screens when the
 * presenter asks. OnCreate builds the layout and hands the execution and inbox ids to the view
 * injector, and Inject then supplies the presenter and services. Until Inject has run, _presenter
 * is null, so several handlers check for it or defer their work. Each new step arrives through
 * UpdateStep, which may animate the list out and then binds a user or join step view after the
 * next layout pass. Pinned steps open either in a panel docked beside the list (landscape on a
 * tablet) or in a bottom sheet, and their content gets its own step view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Animation;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.BottomSheet;
using Google.Android.Material.Card;
using ElbeRix.Flow.Client.Android.MVP.Home;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.CameraServices;
using ElbeRix.Flow.Client.Android.MVP.Shared.Dialog;
using ElbeRix.Flow.Client.Android.MVP.Shared.FileProviders;
using ElbeRix.Flow.Client.Android.MVP.Shared.Gps;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Android.MVP.Unconnected;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.BLE.Status;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Scanning;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Framework.Util;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    /// <summary>
    /// Resize mode keeps the step list above the soft keyboard, and StateHidden keeps the keyboard
    /// closed when the screen first opens.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.Execution", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class ExecutionActivity : LoggedInActivity, IExecutionView, IPinnedStepClickListener, IBottomSheetCallback, IExternalScannerReceiver, IKeyboardListener, SwipeRefreshLayout.IOnRefreshListener
    {
        /// <summary>
        /// Each of these holders keeps the unenroller for one enrolment: the current step view,
        /// transitions, the BLE status bar and the activity itself with the execution presenter.
        /// OnDestroy releases all four.
        /// </summary>
        private readonly SingleUse<Unenroller> _currentStepUnenroller = new SingleUse<Unenroller>();
        private readonly SingleUse<Unenroller> _transitionUnenroller = new SingleUse<Unenroller>();
        private readonly SingleUse<Unenroller> _bleStatusBarUnenroller = new SingleUse<Unenroller>();
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
        private ControlBinderFactory _controlBinderFactory;
        private IExecutionViewPresenter _presenter;
        private IColorMixer _colorMixer;
        private IExecutionStrings _strings;
        private PermissionHandler _permissionHandler;
        private CameraService _cameraService;
        private FilePicker _filePicker;
        private IAndroidGpsService _gpsService;
        private ExternalAppHandlingService _externalAppHandler;
        private IIconResolver _iconResolver;
        private ExecutionSpacerDecoration _spacerDecoration;
        private IExternalScanner _externalScanner;
        private IWedgeScannerListener _wedgeScannerListener;
        private TransitionProgressOverlay _transitionProgressOverlay;
        private DialogViewer _dialogViewer;
        private Guid _executionId = Guid.Empty;
        /// <summary>
        /// Kept as optional values instead of nulls; _resultAction holds one activity result that
        /// came in before Inject and replays it once Inject has assigned the services.
        /// </summary>
        private IMaybe<PinnedStepId> _activePinnedStepId = Actually.No<PinnedStepId>();
        private IMaybe<Action> _resultAction = Actually.No<Action>();
        private Color _menuTextColor;
        /// <summary>
        /// Scroll position to reapply when the next user step is bound. It is filled from the saved
        /// instance state or when a skipped step keeps its position, and cleared when a join step
        /// is shown.
        /// </summary>
        private IMaybe<IParcelable> _scrollState = Actually.No<IParcelable>();
        /// <summary>
        /// Last flags from UpdateStep, kept so OnCreateOptionsMenu can reapply them when the menu
        /// is inflated after the step has already arrived.
        /// </summary>
        private bool _canGoBack;
        private bool _canQuit;
        private bool _isTablet;
        /// <summary>
        /// Set at the end of OnCreate so the first OnResume after creation skips the refresh and
        /// start commands, which only later resumes run.
        /// </summary>
        private bool _flagOnCreate;

        /// <summary>
        /// The step now displayed: Left is a user step, Right a join step. Scans, hardware Enter,
        /// activity results and layout updates only reach a user step.
        /// </summary>
        private IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> _currentStepPresenter =
            Actually.No<Either<IUserStepPresenter, IJoinStepPresenter>>();

        /// <summary>
        /// Created on the first bottom sheet expansion, so the callback is added to the sheet
        /// behaviour only once.
        /// </summary>
        private IMaybe<PinnedStepCallback> _pinnedStepCallbackListener = Actually.No<PinnedStepCallback>();
        /// <summary>
        /// Gap between list items; the main list converts it from dp to pixels before use.
        /// </summary>
        private const int Space = 24;
        private PinnedStepBarAdapter _pinnedStepBarAdapter;
        private IPinnedStepMemory _pinnedStepMemory;
        private bool _useAnimations;
        private bool _canReload;
        private bool _canScan;
        private BleStatusBarVirtualView _bleStatusBarView;
        public ScannerToken ReceiverToken { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
			Window.SetStatusBarColor(SharedValues.StatusBarColor);

            if (this.IsLandscape())
                SetContentView(Resource.Layout.Page_Execution_Landscape);
            else
                SetContentView(Resource.Layout.Page_Execution);

            // The execution id comes from the launching intent's extras when present, otherwise
            // from the saved state; the inbox id is optional and looked up the same way.
            _executionId = Intent?.Extras?.GetGuid(HomeViewBundleKeys.ExecutionIdKey) ??
                           savedInstanceState.GetGuid(HomeViewBundleKeys.ExecutionIdKey);
            var inboxId = Intent?.Extras?.TryGetGuid(HomeViewBundleKeys.InboxIdKey) ??
                          savedInstanceState.TryGetGuid(HomeViewBundleKeys.InboxIdKey);

            _transitionProgressOverlay = new TransitionProgressOverlay(this, 500);
            _dialogViewer = new DialogViewer(this);

			// The base call comes after SetContentView and the overlay setup and before the
			// RecyclerView accessors below look up views in the inflated layout.
			base.OnCreate(savedInstanceState);

            _spacerDecoration = new ExecutionSpacerDecoration((int) RecyclerView.DpToPx(Space));
            RecyclerView.AddItemDecoration(_spacerDecoration);
            RecyclerView.SetLayoutManager(new LinearLayoutManager(this));

            ProgressOverlay.SetDelay(250);

            // The toolbar menu items that the Update*Visibility methods change belong to this
            // toolbar.
            SetSupportActionBar (View<Toolbar>(Resource.Id.executionToolbar));
            // On these API levels the list is told not to scroll a focused child into view by
            // itself, so focus changes in step controls do not move the list.
            if ((int) global::Android.OS.Build.VERSION.SdkInt >= 25)
                RecyclerView.RevealOnFocusHint = false;

			// Only the landscape layout animates size changes of these containers, which smooths
			// the docked panel opening and resizing.
			if (this.IsLandscape()) {
				OuterContainer.LayoutTransition.EnableTransitionType (LayoutTransitionType.Changing);
				OuterContainer.LayoutTransition.SetDuration (300);

				PinnedAndExecutionContainer.LayoutTransition.EnableTransitionType (LayoutTransitionType.Changing);
				PinnedAndExecutionContainer.LayoutTransition.SetDuration (300);
			}

            // Dependencies reach the activity through Inject, so _presenter and the services stay
            // null until then.
            ViewInjector.Instance.Inject(new ExecutionStartInfo(_executionId, inboxId), this);
            _flagOnCreate = true;
        }

		protected override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);
            
			// The list's layout-manager state is saved only while the view is available;
			// OnRestoreInstanceState reads it back into _scrollState.
			if (IsBagAvailable())
				outState.PutParcelable(ExecutionBundleKeys.ScrollStateKey, RecyclerView.GetLayoutManager().OnSaveInstanceState());
		}

        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if (e != null)
            {
                // Every key-up that gives a character is passed on; keys with none (0) are skipped.
                // The wedge listener decides when the characters make up a scan.
                var c = (char) e.GetUnicodeChar(e.MetaState);
                if (c != 0)
                    OnKeyEvent(c);
            }
            return base.OnKeyUp(keyCode, e);
        }

        /// <summary>
        /// Each character goes to the wedge scanner listener, which returns a value only once the
        /// collected characters form a complete scan. A null character or a missing listener yields
        /// nothing.
        /// </summary>
        public void OnKeyEvent(char? character)
        {
            if (!character.HasValue) return;

            var scannedValue = _wedgeScannerListener?.ReceiveKeyEvent(character.Value) ?? Actually.No<ScannedValue>();
            scannedValue.IfSome(value => OnScanReceived(value.Value));
        }

		protected override void OnRestoreInstanceState(Bundle savedInstanceState)
		{
			base.OnRestoreInstanceState(savedInstanceState);
			// The restored state is only stored here; SetCurrentStep(IUserStepPresenter) applies
			// it after the step view is bound.
			if (savedInstanceState.ContainsKey(ExecutionBundleKeys.ScrollStateKey))
				_scrollState = Actually.Yes(savedInstanceState.GetParcelable(ExecutionBundleKeys.ScrollStateKey) as IParcelable);
		}

        protected override void OnResume()
        {
            base.OnResume();
            // The deep-link check starts on every resume, including the first one after creation.
            _presenter?.OnDeepLinkChecker.Start();
            if (_flagOnCreate)
            {
                _flagOnCreate = false;
                return;
            }
            // On later resumes, the current step of either kind refreshes and the execution
            // presenter is told the screen started again.
            CurrentStepPresenter.IfSome(p => p.OnRefresh.Start());
            _presenter?.OnStarted.Start();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.ExecutionToolbar, menu);

            // Each menu item uses a FrameLayout action view, so click handlers and icon tints go
            // on that view rather than through OnOptionsItemSelected.
            SetupMenuItemClick(menu, Resource.Id.pauseItem, OnPauseClick);
            SetupMenuItemClick(menu, Resource.Id.goBackItem, OnGoBackClick);
            SetupMenuItemClick(menu, Resource.Id.stopItem, OnStopClick);
            SetupMenuItemClick(menu, Resource.Id.scanItem, OnScanClick);

            var toolbar = View<Toolbar>(Resource.Id.executionToolbar);

            SetMenuItemIconColor(toolbar, _menuTextColor, Resource.Id.pauseItem, Resource.Id.pause_item_view);
            SetMenuItemIconColor(toolbar, _menuTextColor, Resource.Id.goBackItem, Resource.Id.history_item_view);
            SetMenuItemIconColor(toolbar, _menuTextColor, Resource.Id.scanItem, Resource.Id.scan_item_view);
            SetMenuItemIconColor(toolbar, _menuTextColor, Resource.Id.stopItem, Resource.Id.stop_item_view);
            SetMenuItemIconColor(toolbar, _menuTextColor, Resource.Id.performanceReportItem, Resource.Id.performancereport_item_view);
            
            // UpdateStep may have run before the menu existed, when FindItem found nothing; the
            // stored flags are applied again now.
            UpdateGoBackButtonVisibility(_canGoBack);
            UpdateScanability(_canScan);
            UpdateQuitButtonVisibility(_canQuit);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toolbar's home arrow takes the same path as the device back button while the
            // load mask is shown, with dialogs routed through _dialogViewer.
            if (global::Android.Resource.Id.Home == item.ItemId)
            {
                _presenter.OnDeviceBack.InLoadMask(ProgressOverlay).Run(_dialogViewer);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The cast assumes the item's action view is a FrameLayout, as in the ExecutionToolbar
        /// menu layout; any other type throws.
        /// </summary>
        private void SetupMenuItemClick(IMenu menu, int resource, Action action)
        {
            var item = menu.FindItem(resource);
            var view = (FrameLayout) item.ActionView;
            view.SetOnClickListener(new ActionClickListener(action));
        }

        /// <summary>
        /// Receives the presenter and services. The activity enrols with the presenter before the
        /// fields are assigned, and a deferred activity result is replayed only after every service
        /// field is set. OnInitialize is started last.
        /// </summary>
        public void Inject
        (
            IExecutionViewPresenter presenter,
            IExecutionStrings strings,
            ControlBinderFactory controlBinders,
            IColorMixer colorMixer,
            PermissionHandler permissionHandler,
            CameraService cameraService,
            FilePicker filePicker,
            IAndroidGpsService gpsService,
            ExternalAppHandlingService externalAppHandlingService,
            IExternalScanner externalScanner,
            IWedgeScannerListener wedgeScannerListener,
            IIconResolver iconResolver,
            bool fullscreenMode
        )
        {
			if (fullscreenMode) 
				Window?.SetFlags (WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);

            // Keeping the unenroller lets OnDestroy detach this view from the presenter.
            _presenterUnenroller.Put(presenter.Enrol(this));

            _wedgeScannerListener = wedgeScannerListener;

            _controlBinderFactory = controlBinders;
            _presenter = presenter;
            _colorMixer = colorMixer;
            _strings = strings;
            _permissionHandler = permissionHandler;
            _cameraService = cameraService;
            _filePicker = filePicker;
            _gpsService = gpsService;
            _iconResolver = iconResolver;
            _externalAppHandler = externalAppHandlingService;
            _externalScanner = externalScanner;
            // From here on, scans from the external scanner reach OnScanReceived.
            _externalScanner.RegisterScannerReceiver(this);

            // Replays the single OnActivityResult call that arrived before injection; the slot is
            // cleared so it runs once.
            _resultAction.IfSome(callback =>
            {
                callback.Invoke();
                _resultAction = Actually.No<Action>();
            });

            _presenter.OnInitialize.Start();
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Enter and key code 160 both act as the hardware "move forward" for a user step; join
            // steps ignore them. The event is still passed to the base class.
            if (keyCode == Keycode.Enter || (int) keyCode == 160)
                _currentStepPresenter
                    .Bind(u => u.Left())
                    .IfSome(p => p.OnHardwareMoveForwardClick.Start());

            return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// Applies a new step and its flags. The keyboard is closed and the old step view is
        /// unenrolled first, so the outgoing step gets no more view updates during the exit
        /// animation.
        /// </summary>
        public void UpdateStep(IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> step, bool canGoBack, bool canQuit, bool canReload, bool canScan, bool hasBleIntention, ExecutionMovement movement)
        {
            CloseKeyboard();
            _canGoBack = canGoBack;
            _canQuit = canQuit;
            _canReload = canReload;
            _canScan = canScan;
            _currentStepUnenroller.Do(u => u.Unenrol());
            _bleStatusBarView.UpdateVisibility(hasBleIntention);
            UpdateScanability(canScan);
            UpdateReloadability(canReload);
            UpdateGoBackButtonVisibility(canGoBack);
            UpdateQuitButtonVisibility(canQuit);

            // With animations on, the list fades out and slides one width left when moving
            // forwards or right when moving backwards, and the new step is bound once that
            // finishes. On a 1080 px list, a forwards move translates by -1080. Skipped moves
            // never animate.
            if (_useAnimations && movement != ExecutionMovement.Skipped)
            {
                var width = RecyclerView.Width;
                var distance = movement == ExecutionMovement.Forwards ? -width : width;
                // The list is pushed behind its siblings during the slide and brought back to 0
                // afterwards.
                RecyclerView.SetZ(-1f);
                RecyclerView.ClearAnimation();
                RecyclerView.Animate().Alpha(0f).TranslationX(distance).SetDuration(200)
                    .SetListener(
                        new AnimationCompletedListener(() =>
                        {
                            // The completion callback can fire after the activity's views are
                            // gone, in which case nothing is rebound.
                            if (!IsBagAvailable()) return;
                            // movement is never Skipped in this branch, so this call never keeps
                            // the scroll position.
                            UpdateCurrentStep(step, movement == ExecutionMovement.Skipped);
                            RecyclerView.TranslationX = 0;
                            RecyclerView.Animate().Alpha(1f).SetListener(null);
                            RecyclerView.SetZ(0f);
                        }));
            }
            else
            {
                // Reached without animations or on a skip; only a skip (keepScrollState true)
                // captures the current position so the new step opens where the old one was
                // scrolled.
                UpdateCurrentStep(step, movement == ExecutionMovement.Skipped);
            }
        }

        private void UpdateReloadability(bool canReload)
        {
            // The swipe-to-refresh gesture is enabled only while the presenter allows reload;
            // OnRefresh checks the same flag.
            RunOnUiThread(() => ReloadContainer.Enabled = canReload);
        }

        private void UpdateCurrentStep(IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> step, bool keepScrollState)
        {
            if (keepScrollState)
                _scrollState = RecyclerView.GetLayoutManager().OnSaveInstanceState().ToSome();
            else
                _scrollState = Actually.No<IParcelable>();

            SetCurrentStep(step);
        }

        private void UpdateGoBackButtonVisibility(bool canGoBack)
        {
            var toolbar = View<Toolbar>(Resource.Id.executionToolbar);
            // FindItem returns null before the menu is inflated, which the null check tolerates.
            // The using disposes the managed wrapper of the item, not the menu item itself.
            using var goBackButtonItem = toolbar.Menu.FindItem(Resource.Id.goBackItem);
            goBackButtonItem?.SetVisible(canGoBack);
        }

        private void UpdateQuitButtonVisibility(bool canQuit)
        {
            var toolbar = View<Toolbar>(Resource.Id.executionToolbar);
            using var stopItem = toolbar.Menu.FindItem(Resource.Id.stopItem);
            stopItem?.SetVisible(canQuit);
        }

      private void UpdateScanability(bool canScan)
      {
            var toolbar = View<Toolbar>(Resource.Id.executionToolbar);
            using var scanItem = toolbar.Menu.FindItem(Resource.Id.scanItem);
            scanItem?.SetVisible(canScan);
      }

        private void CloseKeyboard()
        {
            // Hides the soft keyboard for the focused window and clears focus, so no edit field in
            // the outgoing step keeps input.
            var inputManager = GetSystemService(InputMethodService) as InputMethodManager;
            if (inputManager == null) return;
            var windowToken = CurrentFocus?.WindowToken;
            inputManager.HideSoftInputFromWindow(windowToken, HideSoftInputFlags.None);
            Window.DecorView.ClearFocus();
        }

        protected override void OnDestroy()
        {
            // Releases the scanner receiver and all four enrolments so neither the presenter nor
            // the scanner calls back into the finished activity.
            base.OnDestroy();
            _externalScanner?.UnregisterScannerReceiver(this);
            _presenterUnenroller.Do(u => u.Unenrol());
            _currentStepUnenroller.Do(u => u.Unenrol());
            _transitionUnenroller.Do(u => u.Unenrol());
            _bleStatusBarUnenroller.Do(u => u.Unenrol());
        }

        public void TransitionToHomeView(IMaybe<Guid> inboxId, Guid workflowIdentity)
        {
            CloseKeyboard();
            var builder = new BundleBuilder();
            // The inbox id goes into the bundle only when present; the workflow id is always set.
            // The back stack is cleared and this activity finishes.
            inboxId.IfSome(id => builder.WithGuid(HomeViewBundleKeys.InboxIdKey, id));
            this.StartActivityClearStackAndFinish(typeof(HomeNavControllerActivity), builder.WithGuid(HomeViewBundleKeys.WorkflowIdKey, workflowIdentity).Build());
        }

        public override void OnBackPressed()
        {
            // Back does nothing until Inject and the base setup have provided the presenter,
            // overlay and dialog viewer.
            if (_presenter == null || ProgressOverlay == null || _dialogViewer == null) return;
            // In bottom sheet mode an open pinned step is closed first; otherwise back goes to the
            // presenter. In docked mode back always goes to the presenter.
            if (_pinnedStepBarAdapter != null && _pinnedStepBarAdapter.ActiveStep.IsSome() && !ShouldUseDockedPinnedSteps())
                ClosePinnedStep();
            else
                _presenter.OnDeviceBack.InLoadMask(ProgressOverlay).Run(_dialogViewer);
        }

        private void ClosePinnedStep()
        {
            _pinnedStepBarAdapter.DeselectAll();
            HidePinnedDetail();
        }

        public void TransitionToExecutionDoneView()
        {
        }

        /// <summary>
        /// Each fullscreen or detail screen receives only the instance id, plus the row id for grid
        /// rows, through its extras, and is opened on top of this activity.
        /// </summary>
        public void TransitionToGridFullscreenView(GridInstanceId gridInstanceId)
        {
            var intent = new global::Android.Content.Intent(this, typeof(Controls.Grid.Fullscreen.GridFullscreenViewActivity));
            intent.PutExtras(new BundleBuilder().WithString(ExecutionBundleKeys.GridInstanceIdKey, gridInstanceId.Id).Build());
            TransitionToActivity(intent);
        }

        public void TransitionToSignatureView(SignatureInstanceId instanceId)
        {
            var intent = new global::Android.Content.Intent(this, typeof(Controls.Signature.Fullscreen.SignatureFullscreenActivity));
            intent.PutExtras(new BundleBuilder().WithString(ExecutionBundleKeys.SignatureInstanceIdKey, instanceId.Id).Build());
            TransitionToActivity(intent);
        }

        public void ShowBleDevicePicker()
        {
            var bleDevicePickerDialog = BleDevicePickerFragment.NewInstance();
            // The picker is shown as a fragment under the "bleDevicePicker" tag.
            bleDevicePickerDialog.Show(SupportFragmentManager, "bleDevicePicker");
        }

        public void TransitionToListSelectionListView(ListSelectionInstanceId instanceId)
        {
            var intent = new global::Android.Content.Intent(this, typeof(Controls.ListSelection.Fullscreen.ListSelectionFullscreenActivity));
            intent.PutExtras(new BundleBuilder().WithString(ExecutionBundleKeys.ListInstanceIdKey, instanceId.Id).Build());
            TransitionToActivity(intent);
        }

        public void TransitionToGridRowView(GridInstanceId gridInstanceId, GridRowId gridRowId)
        {
            var intent = new global::Android.Content.Intent(this, typeof(Controls.Grid.Detail.GridDetailActivity));
            intent.PutExtras
            (
                new BundleBuilder()
                    .WithString(ExecutionBundleKeys.GridInstanceIdKey, gridInstanceId.Id)
                    .WithGuid(ExecutionBundleKeys.GridRowIdKey, gridRowId.Guid)
                .Build()
            );
            TransitionToActivity(intent);
        }

        private void TransitionToActivity(global::Android.Content.Intent intent)
        {
            StartActivity(intent);
        }

        /// <summary>
        /// The field is set at once so scans and key events target the new step immediately, while
        /// the view is bound after the list's pending layout. The posted code reads the field
        /// rather than the argument, so if two calls arrive before it runs, both bind the latest
        /// step.
        /// </summary>
        private void SetCurrentStep(IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> presenter)
        {
            _currentStepPresenter = presenter;
            RecyclerView.Post(() =>
            {
                if (!IsBagAvailable()) return;
                // Match picks the user or join overload, and the resulting unenroller is stored
                // for the next UpdateStep or OnDestroy. An empty step stores no unenroller.
                _currentStepUnenroller.Put(_currentStepPresenter.Select(p => p.Match(SetCurrentStep, SetCurrentStep)));
            });
        }

        /// <summary>
        /// Exposes either step kind through the interface both share, for commands such as
        /// OnRefresh that every step supports.
        /// </summary>
        private IMaybe<IWorkflowStepPresenter> CurrentStepPresenter =>
            _currentStepPresenter.Select(p => p.Match(x => (IWorkflowStepPresenter) x, x => x));

        /// <summary>
        /// A wider list allows a smaller minimum control width: at or above the large-layout
        /// threshold in dp the result is Small, at or above the medium threshold Medium, and below
        /// both Large. A zero width before layout gives Large.
        /// </summary>
        private ControlWidth CalculateMinimumControlWidth()
        {
            var widthDp = this.PxToDp(RecyclerView.Width);

            if (widthDp >= ScreenConstants.MinimumWidthDpForLargeLayout) return ControlWidth.Small;
            if (widthDp >= ScreenConstants.MinimumWidthDpForMediumLayout) return ControlWidth.Medium;
            return ControlWidth.Large;
        }

        /// <summary>
        /// These accessors look the view up in the layout on every access; none of them is cached.
        /// </summary>
        private RecyclerView RecyclerView => this.RecyclerView(Resource.Id.workflowRecyclerView);

        private RecyclerView PinnedStepRecycler => this.RecyclerView(Resource.Id.pinnedRecyclerView);

        private RecyclerView DockedPinnedStepRecyclerView => this.RecyclerView(Resource.Id.dockedPinnedContentRecyclerView);

        private LinearLayout DockedPinnedStepContainer =>
            this.LinearLayout(Resource.Id.dockedPinnedContentContainer);

        private LinearLayout PinnedAndExecutionContainer =>
            this.LinearLayout(Resource.Id.pinnedAndExecutionContainer);

        private MaterialCardView PinnedStepContainerResizeButtonCard =>
            this.MaterialCardView(Resource.Id.resizeButtonCard);

        private ImageView PinnedStepResizeButton =>
            this.ImageView(Resource.Id.resizeButton);

        private ViewGroup OuterContainer => this.FrameLayout(Resource.Id.outerContainer);

        private SwipeRefreshLayout ReloadContainer => View<SwipeRefreshLayout>(Resource.Id.swipeContainer);

        private ViewGroup BleDeviceBar => this.ViewGroup(Resource.Id.bleDeviceStatusBar);

        /// <summary>
        /// Builds a user step view sized from the list's current width, enrols it and injects the
        /// presenter into it. Then any pending scroll state is restored, and an open pinned step is
        /// rebuilt in the docked or bottom sheet content list.
        /// </summary>
        private Unenroller SetCurrentStep(IUserStepPresenter presenter)
        {
            var virtualView = new UserStepVirtualView(RecyclerView, _spacerDecoration, _controlBinderFactory, CalculateMinimumControlWidth());
            var unenroller = presenter.Enrol(virtualView);
            virtualView.Inject(presenter);

            _scrollState.IfSome(state => RecyclerView.GetLayoutManager().OnRestoreInstanceState(state));
            _pinnedStepBarAdapter.ActiveStep.IfSome(step => InitPinnedContentRecycler(step,
                ShouldUseDockedPinnedSteps()
                    ? DockedPinnedStepRecyclerView
                    : this.RecyclerView(Resource.Id.pinnedContentRecyclerView)));
            return unenroller;
        }

        /// <summary>
        /// The status bar view is kept in a field because UpdateStep later toggles its visibility
        /// by BLE intention.
        /// </summary>
        private Unenroller SetCurrentBleStatusBar(IBleStatusBarPresenter presenter)
        {
            _bleStatusBarView = new BleStatusBarVirtualView(BleDeviceBar);

            var unenroller = presenter.Enrol(_bleStatusBarView);
            _bleStatusBarView.Inject(presenter);

            return unenroller;
        }

        /// <summary>
        /// Join steps get a plain view and drop any pending scroll state, so the next user step
        /// starts at the top.
        /// </summary>
        private Unenroller SetCurrentStep(IJoinStepPresenter presenter)
        {
            var virtualView = new JoinStepVirtualView(RecyclerView);
            var unenroller = presenter.Enrol(virtualView);
            virtualView.Inject(presenter);

            _scrollState = Actually.No<IParcelable>();

            return unenroller;
        }

        /// <summary>
        /// Tints the icon inside an item's action view with SrcIn, which keeps the icon's shape and
        /// replaces its colour. A missing toolbar, item or image view is skipped.
        /// </summary>
        private void SetMenuItemIconColor(Toolbar toolbar, Color color, int menuItemResource, int imageViewResource)
        {
            using var item = toolbar?.Menu?.FindItem(menuItemResource);
            var view = (FrameLayout) item?.ActionView;
            using var imageView = view?.FindViewById<ImageView>(imageViewResource);
            imageView?.SetColorFilter(color, PorterDuff.Mode.SrcIn);
        }

        private void OnPauseClick() => _presenter.OnPause.InLoadMask(ProgressOverlay).Run();

        private void OnGoBackClick() => _presenter.OnGoBack.InLoadMask(ProgressOverlay).Run();
        
        private void OnScanClick() => _presenter.OnRequestCameraScanner.InLoadMask(ProgressOverlay).Run();

        private void OnStopClick()
        {
            // Quitting asks for confirmation first; only the confirm button runs OnExit under the
            // load mask, and cancel does nothing.
            _dialogViewer.ShowQuestionDialog(_strings.Quit, _strings.QuitWorkflow, true, _strings.Quit, _strings.Cancel, () => _presenter.OnExit.InLoadMask(ProgressOverlay).Run(), () => { }, true);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            _permissionHandler.OnRequestResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Results that arrive before Inject are stored and replayed by Inject. Afterwards the
        /// handlers are asked in order (camera, file picker, GPS, external app) and the first that
        /// returns true consumes the result. The external-app handler also gets the current user
        /// step, if any.
        /// </summary>
        protected override void OnActivityResult(int requestCode, global::Android.App.Result resultCode, global::Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (_presenter == null)
                _resultAction = Actually.Yes(() => OnActivityResult(requestCode, resultCode, data));
            else
            {
                if (_cameraService.OnActivityResultHandler(requestCode, resultCode)) return;
                if (_filePicker.OnActivityResultHandler(requestCode, data)) return;
                if (_gpsService.OnActivityResultHandler(requestCode, resultCode)) return;
                if (_externalAppHandler.OnActivityResultHandler(requestCode, resultCode, data, _currentStepPresenter.Bind(p => p.Left()))) return;
            }
        }

        /// <summary>
        /// Builds the checkpoint toast from the title in bold, a line break only when text follows,
        /// and the text. For title "A" and text "B" the message reads "A", newline, "B". With
        /// neither title nor text, "Checkpoint" is shown.
        /// </summary>
        public void ShowCheckpoint(string title, string text)
        {
            var messageBuilder = new SpannableStringBuilder();

            if (!string.IsNullOrEmpty(title))
                messageBuilder.Append(Html.FromHtml("<b>" + title + "</b>" + BreakLine(text)));

            if (!string.IsNullOrEmpty(text))
                messageBuilder.Append(text);

            if (string.IsNullOrEmpty(title) && string.IsNullOrEmpty(text))
                messageBuilder.Append("Checkpoint");

            var toast = Toast.MakeText(this, messageBuilder, ToastLength.Long);
            toast.Show();
        }

        private string BreakLine(string text)
        {
            return !string.IsNullOrEmpty(text) ? "<br>" : "";
        }

        /// <summary>
        /// Starts another execution on top of this one, unlike
        /// TransitionToLinkedWorkflowExecutionView, which clears the stack.
        /// </summary>
        public void TransitionToExecutionView(Guid jobId)
        {
            var intent = new global::Android.Content.Intent(this, typeof(ExecutionActivity));
            intent.PutExtras(new BundleBuilder().WithGuid(HomeViewBundleKeys.ExecutionIdKey, jobId).Build());
            StartActivity(intent);
        }

        public void RemovePinnedSteps(IReadOnlyCollection<PinnedStepId> pinnedStepIds)
        {
            // The detail is hidden when the adapter reports that the removal affected the open
            // step, and the pinned bar disappears once no items remain.
            if (_pinnedStepBarAdapter.RemovePinnedSteps(pinnedStepIds)) HidePinnedDetail();
            if (_pinnedStepBarAdapter.ItemCount == 0) PinnedStepRecycler.Visibility = ViewStates.Gone;
        }

        public void PinnedStepClicked(IMaybe<PinnedStepItem> expandedPinnedItem, PinnedChangedAnimationDirection direction) => ExpandPinnedDetail(expandedPinnedItem, direction);

        /// <summary>
        /// An empty selection closes the detail; a selected item opens it with the given slide
        /// direction.
        /// </summary>
        private void ExpandPinnedDetail(IMaybe<PinnedStepItem> expandedPinnedItem,
            PinnedChangedAnimationDirection direction) =>
            expandedPinnedItem.Switch(pinnedItem => ExpandPinnedDetail(pinnedItem, direction), HidePinnedDetail);

        /// <summary>
        /// Each call creates a new presenter and step view for the pinned step and resets the
        /// list's decorations and layout manager, so reopening the same list shows no stale spacing
        /// or items. Pinned content always uses the Large control width.
        /// </summary>
        private void InitPinnedContentRecycler(PinnedStepItem pinnedStep, RecyclerView pinnedContentRecycler)
        {
            var presenter = pinnedStep.CreatePresenter();

            var spacerDecoration = new ExecutionSpacerDecoration(Space);
            var virtualView = new UserStepVirtualView(pinnedContentRecycler, spacerDecoration, _controlBinderFactory,
                ControlWidth.Large);

            pinnedContentRecycler.RemoveAllItemDecorations();
            pinnedContentRecycler.AddItemDecoration(spacerDecoration);
            pinnedContentRecycler.SetLayoutManager(new LinearLayoutManager(this));
            presenter.Enrol(virtualView);
            virtualView.Inject(presenter);
        }

        public void OnShown()
        {
        }

        /// <summary>
        /// Runs when the bottom sheet reports hidden; the presenter is told the pinned step closed
        /// and the bar's selection is cleared.
        /// </summary>
        public void OnHidden()
        {
            _presenter.OnClosedPinnedStep.Start();
            _pinnedStepBarAdapter.DeselectAll();
        }

        /// <summary>
        /// Follows the bottom sheet drag. The active pin button's foreground fades in as the sheet
        /// opens, and in portrait the separator fades out in step with it.
        /// </summary>
        public void OnSlide(float openDrawerPercentage)
        {
            var separator = View<View>(Resource.Id.pinnedSeparator);

            _pinnedStepBarAdapter?.GetActivePinnedViewAdapterPosition().IfSome(pos =>
            {
                // The check is for API 23, the level at which View.Foreground, used by SetAlpha,
                // exists.
                if (PinnedStepRecycler != null && (int) global::Android.OS.Build.VERSION.SdkInt >= 23)
                    SetAlpha(PinnedStepRecycler.GetChildAt(pos), openDrawerPercentage);
            });

            if (!this.IsLandscape() && separator != null)
            {
                separator.Alpha = 1 - openDrawerPercentage;
                separator.Invalidate();
            }
        }

        private void SetAlpha(View activeStepView, float openDrawerPercentage)
        {
            if (activeStepView == null) return;
            var button = activeStepView.FindViewById(Resource.Id.pinnedButton);
            // The open fraction 0 to 1 becomes an alpha of 0 to 255; 0.5 gives Math.Round(127.5) =
            // 128.
            button.Foreground.Alpha = (int) Math.Round(openDrawerPercentage * 255);
            button.Invalidate();
        }

        /// <summary>
        /// Docked mode hides the panel and its resize handle and lets the user step relayout for
        /// the wider space; bottom sheet mode only sets the sheet to hidden.
        /// </summary>
        private void HidePinnedDetail()
        {
            _presenter.OnClosedPinnedStep.Start();

            if (ShouldUseDockedPinnedSteps())
            {
                DockedPinnedStepContainer.Visibility = ViewStates.Gone;
                PinnedStepContainerResizeButtonCard.Visibility = ViewStates.Gone;
                RecalculateExecutionSize();
            }
            else
            {
                var pinnedContentView = this.LinearLayout(Resource.Id.pinnedContentView);
                var detailViewBehavior = BottomSheetBehavior.From(pinnedContentView);
                detailViewBehavior.State = BottomSheetBehavior.StateHidden;
            }
        }

        /// <summary>
        /// After layout, the docked panel width is computed from the container: when
        /// GetPinnedStepSize is true, half the container minus the pin bar, otherwise a quarter of
        /// what the bar leaves. With 1200 px and an 80 px bar this gives 520 or 280. The resize
        /// button is then centred on the panel's right edge.
        /// </summary>
        private void ResizeDockedPinnedDetail()
        {
            if (!ShouldUseDockedPinnedSteps()) return;

            PinnedAndExecutionContainer.Post(() =>
            {
                if (!IsBagAvailable()) return;
                // Reads _pinnedStepMemory, which PinnedStepDisplayModeChanged sets before calling
                // this method.
                var width = _pinnedStepMemory.GetPinnedStepSize()
                        ? PinnedAndExecutionContainer.Width / 2 - PinnedStepRecycler.Width
                        : (PinnedAndExecutionContainer.Width - PinnedStepRecycler.Width) / 4;
                DockedPinnedStepContainer.LayoutParameters.Width = width;
                DockedPinnedStepContainer.RequestLayout();
                StyleResizeButton(width + PinnedStepRecycler.Width - PinnedStepContainerResizeButtonCard.Width / 2);
            });
        }

        /// <summary>
        /// Sends the new minimum control width to a user step so its controls adapt when the docked
        /// panel changes the list width; join steps are not told.
        /// </summary>
        private void RecalculateExecutionSize()
        {
            _currentStepPresenter.Bind(p => p.Left())
                .IfSome(p => p.OnUpdateLayout.Start(CalculateMinimumControlWidth()));
        }

        /// <summary>
        /// Runs after layout so measured sizes are available. It always tells the presenter which
        /// pinned step opened, then shows the content either in the docked panel or in the bottom
        /// sheet.
        /// </summary>
        private void ExpandPinnedDetail(PinnedStepItem pinnedStep, PinnedChangedAnimationDirection direction)
        {
            RecyclerView.Post(() =>
            {
                if (!IsBagAvailable()) return;
                _presenter.OnOpenedPinStep.Start(pinnedStep.Id);
                if (ShouldUseDockedPinnedSteps())
                {
                    if (DockedPinnedStepContainer.Visibility != ViewStates.Visible)
                    {
                        DockedPinnedStepContainer.Visibility = ViewStates.Visible;
                        PinnedStepContainerResizeButtonCard.Visibility = ViewStates.Visible;
                    }
                    InitPinnedContentRecycler(pinnedStep, DockedPinnedStepRecyclerView);
                    StyleResizeButton();
                }
                else
                {
                    // The sheet is sized to the main list's height so it covers the list exactly.
                    // In landscape it is 8 dp shorter and indented to start 8 dp inside the list's
                    // left edge.
                    var recyclerViewHeight = RecyclerView.MeasuredHeight;
                    var pinnedContentView = this.LinearLayout(Resource.Id.pinnedContentView);
                    var layoutParams = pinnedContentView.LayoutParameters;
                    layoutParams.Height = recyclerViewHeight;
                    if (this.IsLandscape())
                    {
                        layoutParams.Height -= this.DpToPx(8);
                        ((ViewGroup.MarginLayoutParams) layoutParams).LeftMargin =
                            RecyclerView.Left + this.DpToPx(8);
                    }

                    pinnedContentView.LayoutParameters = layoutParams;

                    var detailViewBehavior = BottomSheetBehavior.From(pinnedContentView);

                    _pinnedStepCallbackListener.IfNone(() =>
                    {
                        var listener = new PinnedStepCallback(this);
                        _pinnedStepCallbackListener = listener.ToSome();
                        detailViewBehavior.AddBottomSheetCallback(listener);
                    });

                    detailViewBehavior.State = BottomSheetBehavior.StateExpanded;

                    var pinnedContentRecycler = this.RecyclerView(Resource.Id.pinnedContentRecyclerView);
                    // When switching between pinned steps, the old content slides out in the given
                    // direction (left means negative width) before the new content is bound and
                    // faded in; with no direction it is bound at once.
                    if (direction != PinnedChangedAnimationDirection.None)
                    {
                        var distance = direction == PinnedChangedAnimationDirection.Left
                            ? -pinnedContentRecycler.Width
                            : pinnedContentRecycler.Width;
                        pinnedContentRecycler.ClearAnimation();
                        pinnedContentRecycler.Animate().Alpha(0f).TranslationX(distance).SetDuration(200)
                            .SetListener(
                                new AnimationCompletedListener(() =>
                                {
                                    InitPinnedContentRecycler(pinnedStep, pinnedContentRecycler);
                                    pinnedContentRecycler.TranslationX = 0;
                                    pinnedContentRecycler.Animate().Alpha(1f).SetDuration(100).SetListener(null);
                                }));
                    }
                    else
                    {
                        InitPinnedContentRecycler(pinnedStep, pinnedContentRecycler);
                    }
                }
            });
        }

        /// <summary>
        /// A width of 0 means "use current sizes": the button's left margin becomes the bar width
        /// plus the panel width minus half the button card, placing it across the panel's edge. The
        /// chevron reflects the stored size, pointing left when the panel is large.
        /// </summary>
        private void StyleResizeButton(int width = 0)
        {
            DockedPinnedStepContainer.Post(() =>
            {
                if (!IsBagAvailable()) return;
                var newWidth = width == 0
                    ? PinnedStepRecycler.Width + DockedPinnedStepContainer.Width -
                      PinnedStepContainerResizeButtonCard.Width / 2
                    : width;
                ((ViewGroup.MarginLayoutParams) PinnedStepContainerResizeButtonCard.LayoutParameters)
                        .LeftMargin = newWidth ;
                PinnedStepResizeButton.SetBackgroundResource(
                    _pinnedStepMemory.GetPinnedStepSize()
                        ? Resource.Drawable.ic_vector_chevron_left
                        : Resource.Drawable.ic_vector_chevron_right);
                PinnedStepContainerResizeButtonCard.RequestLayout();
                // Every restyle also resends the minimum control width to a user step.
                RecalculateExecutionSize();
            });
        }

        /// <summary>
        /// Docked pinned steps need both landscape orientation and a tablet; every other device
        /// uses the bottom sheet.
        /// </summary>
        private bool ShouldUseDockedPinnedSteps() => this.IsLandscape() && _isTablet;

        public void TransitionToPreviousView()
        {
            CloseKeyboard();

            // When this activity is the root of its task there is nothing to return to, so a start
            // screen is opened according to the application's start picker; otherwise the activity
            // just finishes.
            if (IsTaskRoot)
            {
                ViewInjector.Instance.ApplicationStartPicker.Switch(
                () => StartActivity(typeof(UnconnectedViewActivity)),
                () => StartActivity(typeof(Login.LoginViewActivity)),
                () => StartActivity(typeof(HomeNavControllerActivity)
                ));
            }
            else
            {
                Finish();
            }
        }

        public void TransitionToErrandListView(Guid errandListId)
        {
            CloseKeyboard();
            var intent = new global::Android.Content.Intent(this, typeof(Controls.SubTask.ErrandList.SubTaskErrandListActivity));
            intent.PutExtras(new BundleBuilder().WithGuid(ExecutionBundleKeys.ErrandInstanceIdKey, errandListId).Build());

            TransitionToActivity(intent);
        }

        /// <summary>
        /// A scan is passed only to a user step; join steps and an empty step drop it. Success is
        /// returned in every case.
        /// </summary>
        public ScanReceiverResult OnScanReceived(string value)
        {
            _currentStepPresenter
                .Bind(e => e.Left())
                .IfSome(p => p.OnScannedValue.Start(value));

            return ScanReceiverResult.Success;
        }

        /// <summary>
        /// Stores the new display mode and resizes the docked panel; in bottom sheet mode
        /// ResizeDockedPinnedDetail returns without change.
        /// </summary>
        public void PinnedStepDisplayModeChanged(IPinnedStepMemory pinnedStepMemory)
        {
            _pinnedStepMemory = pinnedStepMemory;
            ResizeDockedPinnedDetail();
        }

        public void TransitionToLinkedWorkflowExecutionView(Guid jobId)
        {
            this.StartActivityClearStackAndFinish(typeof(ExecutionActivity),
                new BundleBuilder().WithGuid(HomeViewBundleKeys.ExecutionIdKey, jobId).Build());
        }

        /// <summary>
        /// Pull-to-refresh reloads only when allowed, when the view is available and when no
        /// progress overlay is showing. The spinner is stopped right after the reload starts, so
        /// the presenter's own progress display takes over.
        /// </summary>
        public void OnRefresh()
        {
            if (!_canReload) return;
            if (!IsBagAvailable()) return;
            if (ProgressOverlay.IsShowing) return;

            _presenter.OnReload.Start();
            ReloadContainer.Refreshing = false;
        }

        /// <summary>
        /// BLE errors appear as a message dialog with no title and no follow-up command.
        /// </summary>
        public void ShowBleDataError(string message) => _dialogViewer.ShowMessageDialog(message, Actually.No<string>(), Actually.No<IStartableCommand>());
    }
}
