/*
 * Hosts one workflow execution on screen. OnCreate reads the execution id and optional inbox id
 * from the intent extras or the saved bundle, prepares the recycler, toolbar and overlays, then
 * hands the start info to the view injector. The injector calls Inject, which enrols the activity
 * with its presenter and starts OnInitialize. The presenter then drives Initialize and UpdateStep:
 * each user or join step presenter is bound to a virtual view over the main recycler, and the
 * previous step's enrolment is released first. Pinned steps open either in a docked side panel or
 * in a bottom sheet. Enter keys, wedge-scanner characters, external scans and activity results are
 * routed to the current user step, and OnDestroy releases every enrolment.
 */
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Values;
using System;
using System.Collections.Generic;
using AndroidX.AppCompat.Widget;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Fullscreen;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Fullscreen;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Login;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ScreenConstants = ElbeRix.Flow.Client.Android.NG.Execution.ScreenConstants;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Activity;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.BottomSheet;
using Google.Android.Material.Card;
using Google.Android.Material.Snackbar;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Android.NG.Shared.FileProviders;
using ElbeRix.Flow.Client.Android.NG.Shared.Gps;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.BLE.Status;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Scanning;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;

namespace ElbeRix.Flow.Client.Android.NG.Execution;

/// <summary>
/// AdjustResize shrinks the window content when the soft keyboard opens, so focused step fields
/// stay reachable. StateHidden keeps the keyboard closed when the activity starts.
/// </summary>
[global::Android.App.Activity(
    Label = "",
    Theme = "@style/AppTheme.Execution",
    WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden
)]
public class ExecutionActivity :
    LoggedInActivity,
    IExecutionView,
    IPinnedStepClickListener,
    IBottomSheetCallback,
    IExternalScannerReceiver,
    IKeyboardListener,
    SwipeRefreshLayout.IOnRefreshListener
{
    /// <summary>
    /// Read in OnCreate and passed to the injector. It is not otherwise used by this activity.
    /// </summary>
    private Guid _executionId = Guid.Empty;
    /// <summary>
    /// The pinned step the presenter reported as active when it called Initialize.
    /// </summary>
    private IMaybe<PinnedStepId> _activePinnedStepId = Actually.No<PinnedStepId>();
    /// <summary>
    /// Holds an activity result that arrived before Inject supplied the presenter and handlers.
    /// Inject replays it once and clears it; a second early result replaces the first.
    /// </summary>
    private IMaybe<Action> _resultAction = Actually.No<Action>();

    /// <summary>
    /// Filled by Inject. Any step binding before that point would hit a null factory.
    /// </summary>
    private ControlBinderFactory _controlBinderFactory = null!;
    /// <summary>
    /// Stays null until Inject runs, which is why the input and lifecycle handlers test it before
    /// use.
    /// </summary>
    private IExecutionViewPresenter? _presenter;
    /// <summary>
    /// The enrolment of the step currently bound to the main recycler. UpdateStep and OnDestroy
    /// release it through Do, and the posted bind in SetCurrentStep stores the next one through
    /// Put.
    /// </summary>
    private readonly SingleUse<Unenroller> _currentStepUnenroller = new();
    private IColorMixer _colorMixer = null!;
    private PermissionHandler _permissionHandler = null!;
    private FilePicker _filePicker = null!;
    private IAndroidGpsService _gpsService = null!;
    private ExternalAppHandlingService _externalAppHandler = null!;
    private IIconResolver _iconResolver = null!;
    /// <summary>
    /// The transition overlay, the BLE bar and the activity itself each keep one enrolment for the
    /// whole execution; OnDestroy releases all of them.
    /// </summary>
    private readonly SingleUse<Unenroller> _transitionUnenroller = new();
    private readonly SingleUse<Unenroller> _bleStatusBarUnenroller = new();
    private readonly SingleUse<Unenroller> _presenterUnenroller = new();

    /// <summary>
    /// A recycler position to apply when the next user step is bound. It comes from the restored
    /// bundle or from a snapshot taken in UpdateCurrentStep, and it is cleared when a join step is
    /// bound or the step moves.
    /// </summary>
    private IMaybe<IParcelable> _scrollState = Actually.No<IParcelable>();
    /// <summary>
    /// Left is a user step and Right a join step. Only the Left side receives hardware Enter,
    /// scans, activity results and layout width updates.
    /// </summary>
    private IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> _currentStepPresenter = Actually.No<Either<IUserStepPresenter, IJoinStepPresenter>>();
    /// <summary>
    /// Created on the first bottom-sheet expansion so the sheet gets its callback only once,
    /// however often pinned steps are opened.
    /// </summary>
    private IMaybe<PinnedStepCallback> _pinnedStepCallbackListener = Actually.No<PinnedStepCallback>();
    /// <summary>
    /// Shared with each UserStepVirtualView built for the main recycler, so the view and the
    /// recycler use the same spacing object.
    /// </summary>
    private ExecutionSpacerDecoration _spacerDecoration = null!;
    private IExternalScanner _externalScanner = null!;
    private IWedgeScannerListener? _wedgeScannerListener;
    private TransitionProgressOverlay _transitionProgressOverlay = null!;
    private DialogViewer _dialogViewer = null!;
    private Color _menuTextColor;
    /// <summary>
    /// The last permissions from UpdateStep, cached because the toolbar menu can be created after
    /// UpdateStep has already run; OnCreateOptionsMenu applies them again.
    /// </summary>
    private bool _canPause;
    private bool _canGoBack;
    private bool _canQuit;
    private bool _isTablet;
    private bool _useAnimations;
    private bool _canReload;
    private bool _canScan;
    /// <summary>
    /// True only between OnCreate and the first OnResume. The first resume therefore skips the
    /// refresh that Inject's OnInitialize already covers.
    /// </summary>
    private bool _flagOnCreate = false;
    /// <summary>
    /// Item spacing in dp for the main recycler, converted to pixels in OnCreate.
    /// </summary>
    private const int Space = 24;
    private PinnedStepBarAdapter? _pinnedStepBarAdapter = null;
    private IPinnedStepMemory? _pinnedStepMemory = null;
    private BleStatusBarVirtualView? _bleStatusBarView = null;
    public ScannerToken ReceiverToken { get; set; }


    /// <summary>
    /// Order matters here: the layout and ids come before base.OnCreate, and the recycler, toolbar
    /// and overlays come before injection. Injection leads to Initialize, which uses all of them.
    /// </summary>
    protected override void OnCreate(Bundle? savedInstanceState)
    {
        Window!.SetStatusBarColor(SharedValues.StatusBarColor);
        // Landscape inflates the tablet layout, which carries the docked pinned-step views and the
        // containers animated below.
        SetContentView(this.IsLandscape() ? Resource.Layout.ExecutionView_Tablet : Resource.Layout.ExecutionView);
        // The intent is checked first; the saved bundle is used only when the intent lookup yields
        // null, for example when the intent has no extras.
        _executionId = Intent?.Extras?.GetGuid(HomeViewBundleKeys.ExecutionIdKey)
                       ?? savedInstanceState.GetGuid(HomeViewBundleKeys.ExecutionIdKey);
        // The inbox id is optional and travels with the execution id into ExecutionStartInfo.
        var inboxId = Intent?.Extras?.TryGetGuid(HomeViewBundleKeys.InboxIdKey)
                      ?? savedInstanceState.TryGetGuid(HomeViewBundleKeys.InboxIdKey);

        // The overlay and dialog viewer must exist before injection, because Initialize enrols the
        // overlay and back handling passes the dialog viewer to presenter commands.
        _transitionProgressOverlay = new TransitionProgressOverlay(this, 500);
        _dialogViewer = new DialogViewer(this);

        base.OnCreate(savedInstanceState);

        // The main recycler gets the decoration, a vertical linear layout and the overlay delay
        // once; step binds reuse these rather than replacing them.
        _spacerDecoration = new ExecutionSpacerDecoration(RecyclerView.DpToPx(Space));
        RecyclerView.AddItemDecoration(_spacerDecoration);
        RecyclerView.SetLayoutManager(new LinearLayoutManager(this));
        ProgressOverlay.SetDelay(250);

        SetSupportActionBar(this.GetView<Toolbar>(Resource.Id.Toolbar));

        // From API 25 this stops the recycler from scrolling a child into view just because it
        // gained focus. Focus changes inside step controls therefore do not jump the list.
        if (OperatingSystem.IsAndroidVersionAtLeast((int)BuildVersionCodes.N_Mr1) && RecyclerView != null)
            RecyclerView.RevealOnFocusHint = false;

        // In landscape the outer and pinned containers animate size changes over 300 ms, so
        // showing or resizing the docked panel slides instead of snapping.
        if (this.IsLandscape())
        {
            OuterContainer.LayoutTransition.EnableTransitionType(global::Android.Animation.LayoutTransitionType.Changing);
            OuterContainer.LayoutTransition.SetDuration(300);

            PinnedAndExecutionContainer.LayoutTransition.EnableTransitionType(global::Android.Animation.LayoutTransitionType.Changing);
            PinnedAndExecutionContainer.LayoutTransition.SetDuration(300);
        }

        // Leads to Inject and then OnInitialize, so everything this activity needs has to be ready
        // before this call.
        ViewInjector.Instance.Inject(new ExecutionStartInfo(_executionId, inboxId), this);

        _flagOnCreate = true;


        // handle the device back button
        OnBackPressedDispatcher.AddCallback(this, new BackPressEventHandler(OnDeviceBackPressed));
    }

    /// <summary>
    /// The layout manager's scroll position is saved only while IsBagAvailable holds;
    /// OnRestoreInstanceState picks it up under the same key.
    /// </summary>
    protected override void OnSaveInstanceState(Bundle outState)
    {
        base.OnSaveInstanceState(outState);
        if (IsBagAvailable())
            outState.PutParcelable(SharedStateBundleKeys.ScrollStateKey, RecyclerView?.GetLayoutManager()?.OnSaveInstanceState());
    }

    public override bool OnKeyUp(global::Android.Views.Keycode keyCode, KeyEvent? e)
    {
        if (e != null)
        {
            // Keys with no character give 0 and are skipped; every other key-up is fed to the
            // listener, which assembles scans from typed characters.
            var character = (char?)e.GetUnicodeChar(e.MetaState);
            if (character != '\0')
                OnKeyEvent(character);
        }

        // The key-up is still passed to the base class after a scan character has been consumed.
        return base.OnKeyUp(keyCode, e)!;
    }

    /// <summary>
    /// The wedge listener returns a value only once it has assembled a complete scan from the
    /// characters. Before Inject the listener is null and the fallback None drops the character.
    /// </summary>
    public void OnKeyEvent(char? character)
    {
        if (!character.HasValue)
            return;

        (_wedgeScannerListener?.ReceiveKeyEvent(character.Value) ?? new None<ScannedValue>())
            .IfSome(value => OnScanReceived(value.Value));
    }


    protected override void OnRestoreInstanceState(Bundle? savedInstanceState)
    {
        base.OnRestoreInstanceState(savedInstanceState);

        if (savedInstanceState is not null && savedInstanceState.ContainsKey(SharedStateBundleKeys.ScrollStateKey))
        {
            // API 33 added the typed GetParcelable overload; older releases use the untyped call.
            // Both paths store the state for the next user-step bind.
            if (OperatingSystem.IsAndroidVersionAtLeast((int)BuildVersionCodes.Tiramisu))
            {
                _scrollState = (savedInstanceState.GetParcelable(SharedStateBundleKeys.ScrollStateKey, Java.Lang.Class.FromType(typeof(LinearLayoutManager.SavedState))) as IParcelable).ToMaybe();
            }
            else
            {
                _scrollState = (savedInstanceState.GetParcelable(SharedStateBundleKeys.ScrollStateKey) as IParcelable).ToMaybe();
            }
        }
    }

    /// <summary>
    /// The deep-link check runs on every resume. Later resumes, for example after a launched
    /// control activity returns, refresh the current step and tell the presenter the execution
    /// started again.
    /// </summary>
    protected override void OnResume()
    {
        base.OnResume();

        _presenter?.OnDeepLinkChecker.Start();

        if (_flagOnCreate)
        {
            _flagOnCreate = false;
        }
        else
        {
            CurrentStepPresenter.IfSome(p => p.OnRefresh.Start());
            _presenter?.OnStarted.Start();
        }
    }

    /// <summary>
    /// The menu is built after the toolbar exists: each action view is wired and tinted, then the
    /// cached permissions are applied. Until this runs, the Update…Visibility helpers find no menu
    /// and do nothing.
    /// </summary>
    public override bool OnCreateOptionsMenu(IMenu? menu)
    {
        MenuInflater?.Inflate(Resource.Menu.ExecutionView_Toolbar, menu);

        var toolbar = this.GetView<Toolbar>(Resource.Id.Toolbar);

        SetupMenuItemClick(menu!, Resource.Id.PauseButton, OnPauseClick);
        SetupMenuItemClick(menu!, Resource.Id.GoBackButton, OnGoBackClick);
        SetupMenuItemClick(menu!, Resource.Id.StopButton, OnStopClick);
        SetupMenuItemClick(menu!, Resource.Id.ScanButton, OnScanClick);

        SetMenuItemIconColor(
            toolbar,
            _menuTextColor,
            Resource.Id.PauseButton,
            Resource.Id.PauseButtonImageView);
        SetMenuItemIconColor(
            toolbar,
            _menuTextColor,
            Resource.Id.GoBackButton,
            Resource.Id.GoBackButtonImageView);
        SetMenuItemIconColor(
            toolbar,
            _menuTextColor,
            Resource.Id.ScanButton,
            Resource.Id.ScanButtonImageView);
        SetMenuItemIconColor(
            toolbar,
            _menuTextColor,
            Resource.Id.StopButton,
            Resource.Id.StopButtonImageView);
        SetMenuItemIconColor(
            toolbar,
            _menuTextColor,
            Resource.Id.ManualScanCodeButton,
            Resource.Id.ManualScanCodeButtonImageView);

        UpdatePauseButtonVisibility(_canPause);
        UpdateGoBackButtonVisibility(_canGoBack);
        UpdateScanability(_canScan);
        UpdateQuitButtonVisibility(_canQuit);

        return true;
    }

    public override bool OnOptionsItemSelected(IMenuItem item)
    {
        // The toolbar up arrow goes straight to the presenter's back command. Unlike the device
        // back button, it does not close an open pinned step first.
        if (global::Android.Resource.Id.Home == item.ItemId)
        {
            _presenter!.OnDeviceBack.InLoadMask(ProgressOverlay).Run(_dialogViewer, ProgressOverlay);
            return true;
        }

        return base.OnOptionsItemSelected(item);
    }

    /// <summary>
    /// Each menu item must exist and use a FrameLayout action view. A missing item or another view
    /// type throws here, because the click is attached to that view and not to the menu item.
    /// </summary>
    private void SetupMenuItemClick(IMenu menu, int resource, Action action)
    {
        var item = menu.FindItem(resource)!.ActionView;
        ((FrameLayout)item!).SetOnClickListener(new ActionClickListener(action));
    }

    /// <summary>
    /// Wiring order: fullscreen flags, enrolment, fields, scanner registration, replay of any
    /// parked activity result, and OnInitialize last. OnInitialize comes last because the presenter
    /// may call Initialize at once.
    /// </summary>
    public void Inject(
        IExecutionViewPresenter presenter,
        ControlBinderFactory controlBinders,
        IColorMixer colorMixer,
        PermissionHandler permissionHandler,
        FilePicker filePicker,
        IAndroidGpsService gpsService,
        ExternalAppHandlingService externalAppHandlingService,
        IExternalScanner externalScanner,
        IWedgeScannerListener wedgeScannerListener,
        IIconResolver iconResolver,
        bool fullscreenMode
    )
    {
        // Requests a window with no status bar when the injector asks for fullscreen mode.
        if (fullscreenMode)
        {
            Window?.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
        }

        _presenterUnenroller.Put(presenter.Enrol(this));
        _wedgeScannerListener = wedgeScannerListener;
        _controlBinderFactory = controlBinders;
        _presenter = presenter;
        _colorMixer = colorMixer;
        _permissionHandler = permissionHandler;
        _filePicker = filePicker;
        _gpsService = gpsService;
        _iconResolver = iconResolver;
        _externalAppHandler = externalAppHandlingService;
        _externalScanner = externalScanner;

        // From here the external scanner can deliver values to OnScanReceived; OnDestroy
        // unregisters it.
        _externalScanner.RegisterScannerReceiver(this);

        _resultAction.IfSome(callback =>
        {
            callback.Invoke();
            _resultAction = Actually.No<Action>();
        });

        // start it off after we're sure we're instantiated
        _presenter.OnInitialize.Start();
    }

    /// <summary>
    /// Enter or numpad Enter asks a user step to move forward. A join step or no step ignores it,
    /// and the key is still passed to the base class.
    /// </summary>
    public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent? e)
    {
        if (keyCode is Keycode.Enter or Keycode.NumpadEnter)
            _currentStepPresenter.Bind(u => u.Left())
                .IfSome(p => p.OnHardwareMoveForwardClick.Start());

        return base.OnKeyDown(keyCode, e);
    }

    public void Initialize(
        IBleStatusBarPresenter bleStatusBarPresenter,
        ITransitionPresenter transitionPresenter,
        IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> step,
        List<PinnedStepItem> pinnedSteps,
        IMaybe<PinnedStepId> activePinnedStep,
        ColorCode bannerColor,
        string workflowName,
        UserType userType,
        RunMode runMode,
        bool canPause,
        bool canGoBack,
        bool canQuit,
        bool canReload,
        bool canScan,
        IPinnedStepMemory pinnedStepMemory,
        bool useAnimations,
        bool isSubWorkflow,
        bool hasBleIntention)
    {
        // Stored before binding the step, since UpdateStep reads the animation flag and pinned
        // views read the memory.
        _useAnimations = useAnimations;
        _pinnedStepMemory = pinnedStepMemory;
        _activePinnedStepId = activePinnedStep;

        // The toolbar shows the workflow name on the banner colour the presenter chose.
        var toolbar = this.GetView<Toolbar>(Resource.Id.Toolbar);
        toolbar.Title = workflowName;
        toolbar.SetBackgroundColor(bannerColor.ToAndroidColor());

        // The progress overlay and the Bluetooth bar follow their presenters for the whole
        // execution; the step itself is bound the same way a later step is.
        _transitionUnenroller.Put(transitionPresenter.Enrol(_transitionProgressOverlay));
        _transitionProgressOverlay.Inject(transitionPresenter);
        _bleStatusBarUnenroller.Put(SetCurrentBleStatusBar(bleStatusBarPresenter));

        // The activity is the adapter's click listener, so selecting an item arrives in
        // PinnedStepClicked.
        _pinnedStepBarAdapter = new PinnedStepBarAdapter(pinnedSteps, _iconResolver, _colorMixer, activePinnedStep, this);
        PinnedStepRecycler?.SetAdapter(_pinnedStepBarAdapter);

        // The first step is bound with movement None, so no slide animation runs and the current
        // scroll position is kept.
        UpdateStep(step, canPause, canGoBack, canQuit, canReload, canScan, hasBleIntention, ExecutionMovement.None);
    }

    public void AddPinnedSteps(IReadOnlyList<PinnedStepItem> pinnedSteps)
    {
        _pinnedStepBarAdapter?.AddPinnedItems(pinnedSteps);
    }

    /// <summary>
    /// Called for each step change. It closes the keyboard, caches the permissions for a later menu
    /// build, releases the previous step's enrolment at once and updates the toolbar and BLE bar.
    /// Then it binds the new step, with or without an animation.
    /// </summary>
    public void UpdateStep(
        IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> step,
        bool canPause,
        bool canGoBack,
        bool canQuit,
        bool canReload,
        bool canScan,
        bool hasBleIntention,
        ExecutionMovement movement)
    {
        CloseKeyboard();
        this._canPause = canPause;
        this._canGoBack = canGoBack;
        this._canQuit = canQuit;
        this._canReload = canReload;
        this._canScan = canScan;
        
        _currentStepUnenroller.Do(u => u.Unenrol());
        _bleStatusBarView?.UpdateVisibility(hasBleIntention);

        UpdateScanability(canScan);
        UpdateReloadability(canReload);
        UpdatePauseButtonVisibility(canPause);
        UpdateGoBackButtonVisibility(canGoBack);
        UpdateQuitButtonVisibility(canQuit);

        // The slide runs only when animations are enabled and the step actually moved. Example:
        // with a 1080 px recycler, Backward moves it to -1080 and Forward to 1080 while fading out
        // over 200 ms. The new step is then bound and the recycler snaps back to 0 and fades in.
        if (_useAnimations && movement != ExecutionMovement.None)
        {
            var newX = movement == ExecutionMovement.Backward ? -RecyclerView.Width : RecyclerView.Width;

            // A negative Z draws the sliding recycler beneath its siblings for the duration of the
            // slide.
            RecyclerView.SetZ(-1f);
            RecyclerView.ClearAnimation();
            RecyclerView.Animate()
                .Alpha(0f)
                .TranslationX(newX)
                .SetDuration(200)
                .SetListener(new AnimationCompletedListener(() =>
                {
                    // The completion can fire after the activity is gone, so binding is skipped
                    // then.
                    if (!IsBagAvailable())
                        return;

                    // Movement is never None on this path, so the scroll state is cleared and the
                    // new step opens at the top.
                    UpdateCurrentStep(step, movement == ExecutionMovement.None);
                    RecyclerView.TranslationX = 0;
                    RecyclerView.Animate().Alpha(1f).SetListener(null);
                    RecyclerView.SetZ(0);
                }));
        }
        else
        {
            // With movement None the current position is kept; a move with animations off resets
            // to the top.
            UpdateCurrentStep(step, movement == ExecutionMovement.None);
        }
    }

    private void UpdateReloadability(bool canReload)
    {
        // Enabling the swipe container controls whether the pull-to-refresh gesture is offered.
        // OnRefresh checks _canReload as well.
        RunOnUiThread(() => ReloadContainer.Enabled = canReload);
    }

    /// <summary>
    /// When kept, the layout manager state is captured now and restored once the new user view is
    /// bound, so rebinding the same step keeps its scroll position.
    /// </summary>
    private void UpdateCurrentStep(IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> step, bool keepScrollState)
    {
        if (keepScrollState)
        {
            _scrollState = RecyclerView.GetLayoutManager().OnSaveInstanceState().ToSome();
        }
        else
        {
            _scrollState = Actually.No<IParcelable>();
        }

        SetCurrentStep(step);
    }

    /// <summary>
    /// A menu that is not built yet yields null and the call does nothing; OnCreateOptionsMenu
    /// reapplies the cached flag later. The three helpers below follow the same pattern.
    /// </summary>
    private void UpdatePauseButtonVisibility(bool canPause)
    {
        var toolbar = this.GetView<Toolbar>(Resource.Id.Toolbar);
        using var meta = toolbar.Menu?.FindItem(Resource.Id.PauseButton);
        meta?.SetVisible(canPause);
    }

    private void UpdateGoBackButtonVisibility(bool canGoBack)
    {
        var toolbar = this.GetView<Toolbar>(Resource.Id.Toolbar);
        using var meta = toolbar.Menu?.FindItem(Resource.Id.GoBackButton);
        meta?.SetVisible(canGoBack);
    }

    private void UpdateQuitButtonVisibility(bool canQuit)
    {
        var toolbar = this.GetView<Toolbar>(Resource.Id.Toolbar);
        using var meta = toolbar.Menu?.FindItem(Resource.Id.StopButton);
        meta?.SetVisible(canQuit);
    }

    private void UpdateScanability(bool canScan)
    {
        var toolbar = this.GetView<Toolbar>(Resource.Id.Toolbar);
        using var meta = toolbar.Menu?.FindItem(Resource.Id.ScanButton);
        meta?.SetVisible(canScan);
    }

    /// <summary>
    /// The keyboard is hidden for the focused view's window and focus is cleared, so no step field
    /// keeps the cursor once the view changes.
    /// </summary>
    private void CloseKeyboard()
    {
        var imm = GetSystemService(InputMethodService) as InputMethodManager;
        if (imm is null)
            return;

        var windowToken = CurrentFocus?.WindowToken;
        imm.HideSoftInputFromWindow(windowToken, HideSoftInputFlags.None);
        Window.DecorView.ClearFocus();
    }

    /// <summary>
    /// The scanner is tested with ?. because OnDestroy can run without Inject ever having run. All
    /// four enrolments are released, leaving no presenter holding this view.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        _externalScanner?.UnregisterScannerReceiver(this);
        _presenterUnenroller.Do(u => u.Unenrol());
        _currentStepUnenroller.Do(u => u.Unenrol());
        _transitionUnenroller.Do(u => u.Unenrol());
        _bleStatusBarUnenroller.Do(u => u.Unenrol());
    }

    /// <summary>
    /// The workflow id is always added, the inbox id only when present. The back stack is cleared
    /// so home becomes the only screen.
    /// </summary>
    public void TransitionToHomeView(IMaybe<Guid> inboxId, Guid workflowIdentity)
    {
        CloseKeyboard();
        var builder = new BundleBuilder();
        inboxId.IfSome(id => builder.WithGuid(HomeViewBundleKeys.InboxIdKey, id));

        builder.WithGuid(HomeViewBundleKeys.WorkflowIdKey, workflowIdentity);
        this.StartActivityClearStackAndFinish(typeof(HomeNavControllerActivity), builder.Build());
    }

    /// <summary>
    /// Back is ignored until the presenter, overlay and dialog viewer exist. When a pinned step is
    /// open in bottom-sheet mode, the first back press only closes it.
    /// </summary>
    private void OnDeviceBackPressed()
    {
        if (_presenter == null || ProgressOverlay == null || _dialogViewer == null)
            return;

        if (_pinnedStepBarAdapter is not null && _pinnedStepBarAdapter.ActiveStep.IsSome() && !ShouldUseDockedPinnedSteps())
        {
            ClosePinnedStep();
            return;
        }

        _presenter.OnDeviceBack
            .InLoadMask(ProgressOverlay)
            .Run(_dialogViewer, ProgressOverlay);
    }

    /// <summary>
    /// Clearing the selection first keeps the bar and the hidden panel in step; HidePinnedDetail
    /// notifies the presenter.
    /// </summary>
    private void ClosePinnedStep()
    {
        _pinnedStepBarAdapter?.DeselectAll();
        HidePinnedDetail();
    }

    public void TransitionToExecutionDoneView()
    {
    }

    /// <summary>
    /// Each fullscreen control activity receives its instance id as a string extra, which the
    /// target uses to find its control. TransitionToActivity keeps this activity on the stack
    /// beneath it.
    /// </summary>
    public void TransitionToGridFullscreenView(ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.GridInstanceId gridInstanceId)
    {
        var intent = new Intent(this, typeof(GridFullscreenViewActivity));
        intent.PutExtras(new BundleBuilder()
            .WithString(ExecutionBundleKeys.GridInstanceIdKey, gridInstanceId.Id)
            .Build());
        TransitionToActivity(intent);
    }

    public void TransitionToSignatureView(SignatureInstanceId instanceId)
    {
        var intent = new Intent(this, typeof(SignatureFullscreenActivity));
        intent.PutExtras(new BundleBuilder()
            .WithString(ExecutionBundleKeys.SignatureInstanceIdKey, instanceId.Id)
            .Build());
        TransitionToActivity(intent);
    }

    public void TransitionToAnnotationView(CameraInstanceId instanceId)
    {
        // The camera overload always passes Image as the extension type. The gallery overload
        // passes the caller's type under a different id key.
        var intent = new Intent(this, typeof(AnnotationActivity));
        intent.PutExtras(new BundleBuilder()
            .WithString(ExecutionBundleKeys.CameraInstanceIdKey, instanceId.Id)
            .WithInt(ExecutionBundleKeys.ExtensionTypeIdKey, (int)FileExtensionType.Image)
            .Build());
        TransitionToActivity(intent);
    }

    public void TransitionToAnnotationView(Guid instanceId, FileExtensionType fileExtensionType)
    {
        var intent = new Intent(this, typeof(AnnotationActivity));
        intent.PutExtras(new BundleBuilder()
            .WithString(ExecutionBundleKeys.GalleryInstanceIdKey, instanceId.ToString())
            .WithInt(ExecutionBundleKeys.ExtensionTypeIdKey, (int)fileExtensionType)
            .Build());
        TransitionToActivity(intent);
    }

    public void ShowBleDevicePicker()
    {
        // The tag names the fragment in the support fragment manager.
        BleDevicePickerFragment
            .NewInstance()
            .Show(SupportFragmentManager, "bleDevicePicker");
    }

    public void TransitionToListSelectionListView(ListSelectionInstanceId instanceId)
     {
         var intent = new Intent(this, typeof(ListSelectionFullscreenActivity));
         intent.PutExtras(new BundleBuilder().WithString(ExecutionBundleKeys.ListInstanceIdKey, instanceId.Id).Build());
         TransitionToActivity(intent);
     }

     public void TransitionToGridRowView(ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.GridInstanceId gridInstanceId, GridRowId gridRowId)
     {
         var intent = new Intent(this, typeof(GridDetailActivity));
         intent.PutExtras(new BundleBuilder()
             .WithString(ExecutionBundleKeys.GridInstanceIdKey,gridInstanceId.Id)
             .WithGuid(ExecutionBundleKeys.GridRowIdKey, gridRowId.Guid)
             .Build());
         TransitionToActivity(intent);
    }

    /// <summary>
    /// This activity is not finished here. When the launched activity returns, OnResume takes its
    /// refresh path.
    /// </summary>
    private void TransitionToActivity(Intent intent)
    {
        StartActivity(intent);
    }

    /// <summary>
    /// The field is updated immediately, so input handlers already target the new step. Binding to
    /// a view is posted to the recycler's queue so it runs after pending layout, and the posted
    /// code reads the field at run time.
    /// </summary>
    private void SetCurrentStep(IMaybe<Either<IUserStepPresenter, IJoinStepPresenter>> presenter)
    {
        _currentStepPresenter = presenter;
        RecyclerView?.Post(() =>
        {
            if (!IsBagAvailable())
                return;

            _currentStepUnenroller.Put(_currentStepPresenter.Select(p => p.Match(SetCurrentStep, SetCurrentStep)));
        });
    }

    /// <summary>
    /// Collapses both step kinds to their shared interface for calls both support, such as the
    /// refresh in OnResume.
    /// </summary>
    private IMaybe<IWorkflowStepPresenter> CurrentStepPresenter => _currentStepPresenter.Select(p =>
        p.Match<IWorkflowStepPresenter>(x => x, x => x));

    /// <summary>
    /// Picks the narrowest control width from the recycler width in dp against the two
    /// ScreenConstants thresholds. A recycler that is missing or not yet laid out counts as 0 dp
    /// and yields Whole.
    /// </summary>
    private ControlWidth CalculateMinimumControlWidth()
    {
        var currentWidthDp = this.PxToDp(RecyclerView?.Width ?? 0);
        if (currentWidthDp >= ScreenConstants.MinimumWidthDpForLargeLayout) 
            return ControlWidth.OneFourth;
        if (currentWidthDp >= ScreenConstants.MinimumWidthDpForMediumLayout) 
            return ControlWidth.Half;
        return ControlWidth.Whole;
    }

    /// <summary>
    /// A fresh virtual view is built per bind and enrolled before Inject. The saved scroll state is
    /// then applied, and an open pinned step gets its content rebuilt in the docked or bottom-sheet
    /// recycler. The returned unenroller is released on the next UpdateStep.
    /// </summary>
    private Unenroller SetCurrentStep(IUserStepPresenter presenter)
    {
        var view = new UserStepVirtualView(RecyclerView, _spacerDecoration,  _controlBinderFactory, CalculateMinimumControlWidth());
        var unenroller = presenter.Enrol(view);
        view.Inject(presenter);

        _scrollState.IfSome(state => RecyclerView?.GetLayoutManager()?.OnRestoreInstanceState(state));

        _pinnedStepBarAdapter?.ActiveStep.IfSome(step =>
        {
            InitPinnedContentRecycler(step, ShouldUseDockedPinnedSteps() ? DockedPinnedStepRecyclerView : this.RecyclerView(Resource.Id.PinnedContentRecyclerView));
        });

        return unenroller;
    }

    /// <summary>
    /// The view is kept in a field so UpdateStep can show or hide the bar per step.
    /// </summary>
    private Unenroller SetCurrentBleStatusBar(IBleStatusBarPresenter presenter)
    {
         _bleStatusBarView = new BleStatusBarVirtualView(BleDeviceBar);
         var unenroller = presenter.Enrol(_bleStatusBarView);
         _bleStatusBarView.Inject(presenter);
        return unenroller;
     }

    /// <summary>
    /// Join steps do not reuse any scroll position; the state is dropped so the next user step does
    /// not inherit it.
    /// </summary>
    private Unenroller SetCurrentStep(IJoinStepPresenter presenter)
    {
        var view = new JoinStepVirtualView(RecyclerView);
        var unenroller = presenter.Enrol(view);
        view.Inject(presenter);
        _scrollState = Actually.No<IParcelable>();
        return unenroller;
    }

    /// <summary>
    /// Each lookup can yield null: no menu, no item, a non-FrameLayout action view or no image. Any
    /// of these skips the tint. SrcIn replaces the icon colour while keeping its shape.
    /// </summary>
    private void SetMenuItemIconColor(Toolbar? toolbar, Color color, int menuItemResource, int imageViewResource)
    {
        using var actionMenuItem = toolbar?.Menu?.FindItem(menuItemResource);
        using var actionMenuItemView = actionMenuItem?.ActionView as FrameLayout;
        using var imageView = actionMenuItemView?.FindViewById<ImageView>(imageViewResource);
        if (imageView is null)
            return;

        imageView.SetColorFilter(color, PorterDuff.Mode.SrcIn);
    }

    /// <summary>
    /// Each toolbar command runs under the progress overlay. Stop instead passes the dialog viewer
    /// and overlay to Run.
    /// </summary>
    private void OnPauseClick()
    {
        _presenter?.OnPause.InLoadMask(ProgressOverlay).Run();
    }

    private void OnGoBackClick()
    {
        _presenter?.OnGoBack.InLoadMask(ProgressOverlay).Run();
    }

    private void OnScanClick()
    {
        _presenter?.OnRequestCameraScanner.InLoadMask(ProgressOverlay).Run();
    }


    private void OnStopClick()
    {
        _presenter?.OnExit.Run(_dialogViewer, ProgressOverlay);
    }

    /// <summary>
    /// Permission results go entirely to the shared handler, and the base class is not called.
    /// </summary>
    public override void OnRequestPermissionsResult(
        int requestCode,
        string[] permissions,
        [GeneratedEnum] Permission[] grantResults)
    {
        _permissionHandler.OnRequestResult(requestCode, permissions, grantResults);
    }

    /// <summary>
    /// After recreation, a result can arrive before Inject; it is then parked in _resultAction and
    /// replayed from Inject.
    /// </summary>
    protected override void OnActivityResult(int requestCode, [GeneratedEnum] global::Android.App.Result resultCode,
        Intent? data)
    {
        base.OnActivityResult(requestCode, resultCode, data);
        if (_presenter is null)
        {
            _resultAction = Actually.Yes<Action>(() => HandleActivityResult(requestCode, resultCode, data));
            return;
        }

        HandleActivityResult(requestCode, resultCode, data);
    }

    /// <summary>
    /// The handlers are tried in order and the first to claim the request code stops the chain.
    /// Anything unclaimed goes to the external app handler along with the current user step, if
    /// there is one.
    /// </summary>
    private void HandleActivityResult(int requestCode, global::Android.App.Result resultCode, Intent? data)
    {
        if (_filePicker.OnActivityResultHandler(requestCode, data))
            return;

        if (_gpsService.OnActivityResultHandler(requestCode, resultCode))
            return;

        _externalAppHandler.OnActivityResultHandler(requestCode, resultCode, data,
            _currentStepPresenter.Bind(p => p.Left()));
    }

    /// <summary>
    /// Example: title "A" and text "B" give a bold "A", a line break, then "B". A title alone gets
    /// no trailing break, and with both empty the toast reads "Checkpoint". From API 24 the
    /// overload with legacy mode is used.
    /// </summary>
    public void ShowCheckpoint(string title, string text)
    {
        var sbString = new SpannableStringBuilder();
        if (!string.IsNullOrEmpty(title))
        {
            sbString.Append(OperatingSystem.IsAndroidVersionAtLeast((int)BuildVersionCodes.N)
                ? Html.FromHtml("<b>" + title + "</b>" + BreakLine(text), FromHtmlOptions.ModeLegacy)
                : Html.FromHtml("<b>" + title + "</b>" + BreakLine(text)));
        }

        if (!string.IsNullOrEmpty(text))
        {
            sbString.Append(text);
        }

        if (string.IsNullOrEmpty(title) && string.IsNullOrEmpty(text))
        {
            sbString.Append("Checkpoint");
        }

        using var toast = Toast.MakeText(this, sbString, ToastLength.Long);
        toast?.Show();
    }

    /// <summary>
    /// The break is added only when body text follows the title.
    /// </summary>
    private string BreakLine(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return "";
        }

        return "<br>";
    }

    /// <summary>
    /// Opens another execution on top of this one. The linked-workflow variant below clears the
    /// stack instead.
    /// </summary>
    public void TransitionToExecutionView(Guid jobId)
    {
        var intent = new Intent(this, typeof(ExecutionActivity));
        intent.PutExtras(new BundleBuilder().WithGuid(HomeViewBundleKeys.ExecutionIdKey, jobId).Build());
        StartActivity(intent);
    }

    /// <summary>
    /// Expects Initialize to have created the adapter. When the adapter returns true the detail
    /// panel is hidden, and an empty adapter hides the whole bar.
    /// </summary>
    public void RemovePinnedSteps(IReadOnlyCollection<PinnedStepId> pinnedStepIds)
    {
        if (_pinnedStepBarAdapter.RemovePinnedSteps(pinnedStepIds))
        {
            HidePinnedDetail();
        }

        if (_pinnedStepBarAdapter.ItemCount == 0)
        {
            PinnedStepRecycler.Visibility = ViewStates.Gone;
        }
    }

    /// <summary>
    /// The adapter passes None when the selection was cleared, which hides the detail instead of
    /// expanding one.
    /// </summary>
    public void PinnedStepClicked(IMaybe<PinnedStepItem> expandedPinnedItem, PinnedChangedAnimationDirection direction)
    {
        ExpandPinnedDetail(expandedPinnedItem, direction);
    }

    private void ExpandPinnedDetail(IMaybe<PinnedStepItem> expandedPinnedItem, PinnedChangedAnimationDirection direction)
    {
        expandedPinnedItem.Switch(pinnedItem => { ExpandPinnedDetail(pinnedItem, direction); }, HidePinnedDetail);
    }

    /// <summary>
    /// A new presenter and view are created from the item on each call. Old decorations are removed
    /// first so repeated opens do not stack spacing, and the content always uses full control
    /// width.
    /// </summary>
    private void InitPinnedContentRecycler(PinnedStepItem pinnedStep, RecyclerView? pinnedContentRecycler)
    {
        var pinnedStepPresenter = pinnedStep.CreatePresenter();
        var spacerDecoration = new ExecutionSpacerDecoration(24);
        var pinnedStepView = new UserStepVirtualView(pinnedContentRecycler!, spacerDecoration, _controlBinderFactory, ControlWidth.Whole);

        pinnedContentRecycler!.RemoveAllItemDecorations();
        pinnedContentRecycler!.AddItemDecoration(spacerDecoration);
        pinnedContentRecycler!.SetLayoutManager(new LinearLayoutManager(this));

        pinnedStepPresenter.Enrol(pinnedStepView);
        pinnedStepView.Inject(pinnedStepPresenter);

    }

    public void OnShown()
    {
    }

    /// <summary>
    /// Runs when the bottom sheet reaches the hidden state, including after a user swipe. The
    /// presenter hears the close and the bar selection is cleared to match.
    /// </summary>
    public void OnHidden()
    {
        _presenter.OnClosedPinnedStep.Start();
        _pinnedStepBarAdapter.DeselectAll();
    }

    /// <summary>
    /// Both fades follow the sheet's slide fraction. Example: at 0.4 the active bar item's
    /// foreground alpha is round(0.4 × 255) = 102, and in portrait the nav host view is set to 0.6.
    /// </summary>
    public void OnSlide(float openDrawerPercentage)
    {
        var navGraphFragmentView = this.GetView<View>(Resource.Id.navHostFragment);
        var adapter = _pinnedStepBarAdapter;
        if (adapter is not null)
        {
            adapter.GetActivePinnedViewAdapterPosition().IfSome(pos =>
            {
                if (PinnedStepRecycler is not null && (int) Build.VERSION.SdkInt >= (int) BuildVersionCodes.M)
                    SetAlpha(PinnedStepRecycler.GetChildAt(pos), openDrawerPercentage);
            });
        }

        if (!this.IsLandscape() && navGraphFragmentView != null)
        {
            navGraphFragmentView.Alpha = 1f - openDrawerPercentage;
            navGraphFragmentView.Invalidate();
        }
    }

    /// <summary>
    /// Foreground drawables exist on views from API 23. The item view must contain
    /// activeStepViewRoot with a foreground set, or the access throws.
    /// </summary>
    private void SetAlpha(View? activeStepView, float openDrawerPercentage)
    {
        if (activeStepView is null || !OperatingSystem.IsAndroidVersionAtLeast((int)BuildVersionCodes.M))
            return;

        var activeStepViewRoot = activeStepView.FindViewById(Resource.Id.activeStepViewRoot);
        activeStepViewRoot!.Foreground!.Alpha = (int) Math.Round(openDrawerPercentage * 255);
        activeStepViewRoot.Invalidate();
    }

    /// <summary>
    /// The presenter is notified first. In docked mode the panel and resize button are hidden and
    /// control widths are recalculated for the wider step area. Otherwise the bottom sheet is set
    /// to hidden, which triggers OnHidden.
    /// </summary>
    private void HidePinnedDetail()
    {
        _presenter.OnClosedPinnedStep.Start();

        if (ShouldUseDockedPinnedSteps())
        {
            if (DockedPinnedStepContainer == null || PinnedStepContainerResizeButtonCard == null)
                return;

            DockedPinnedStepContainer.Visibility = ViewStates.Gone;
            PinnedStepContainerResizeButtonCard.Visibility = ViewStates.Gone;

            RecalculateExecutionSize();
        }
        else
        {
            var bottomSheet = this.LinearLayout(Resource.Id.PinnedStepContainer);
            if (bottomSheet != null)
                BottomSheetBehavior.From(bottomSheet).State = BottomSheetBehavior.StateHidden;
        }
    }

    /// <summary>
    /// Posted so the container widths are measured. Example: container 2000 px and bar 200 px give
    /// a large width of 2000/2 − 200 = 800 and a small width of (2000 − 200)/4 = 450. With a 60 px
    /// card, the button sits at 800 + 200 − 30 = 970.
    /// </summary>
    private void ResizeDockedPinnedDetail()
    {
        if (!ShouldUseDockedPinnedSteps()) return;

        PinnedAndExecutionContainer.Post(() =>
        {
            if (!IsBagAvailable())
                return;

            var width = _pinnedStepMemory.GetPinnedStepSize()
                ? PinnedAndExecutionContainer.Width / 2 - PinnedStepRecycler.Width
                : (PinnedAndExecutionContainer.Width - PinnedStepRecycler.Width) / 4;

            DockedPinnedStepContainer.LayoutParameters!.Width = width;
            DockedPinnedStepContainer!.RequestLayout();

            StyleResizeButton(width + PinnedStepRecycler.Width - PinnedStepContainerResizeButtonCard!.Width / 2);
        });
    }

    /// <summary>
    /// Only user steps receive width updates; a join step or no step ignores them.
    /// </summary>
    private void RecalculateExecutionSize()
    {
        _currentStepPresenter
            .Bind(p => p.Left())
            .IfSome(p => p.OnUpdateLayout.Start(CalculateMinimumControlWidth()));
    }

    /// <summary>
    /// Posted so measured heights are available. The presenter learns which pinned step opened,
    /// then the detail is shown docked or in the bottom sheet.
    /// </summary>
    private void ExpandPinnedDetail(PinnedStepItem pinnedStep, PinnedChangedAnimationDirection direction)
    {
        RecyclerView!.Post(() =>
        {
            if (!IsBagAvailable())
                return;

            _presenter.OnOpenedPinStep.Start(pinnedStep.Id);

            if (ShouldUseDockedPinnedSteps())
            {
                // Showing the panel and button only when hidden avoids restarting the container's
                // layout transition on every selection.
                if (DockedPinnedStepContainer.Visibility != ViewStates.Visible)
                {
                    DockedPinnedStepContainer!.Visibility = ViewStates.Visible;
                    PinnedStepContainerResizeButtonCard!.Visibility = ViewStates.Visible;
                }

                InitPinnedContentRecycler(pinnedStep, DockedPinnedStepRecyclerView);
                // Width 0 makes StyleResizeButton compute the position from the current panel
                // width.
                StyleResizeButton();
            }
            else
            {
                // The sheet is given the main recycler's measured height. In landscape it is 8 dp
                // shorter and indented to the recycler's left edge plus 8 dp.
                int height = RecyclerView.MeasuredHeight;
                var sheet = this.LinearLayout(Resource.Id.PinnedStepContainer)!;
                var layoutParameters = sheet.LayoutParameters!;

                layoutParameters.Height = height;

                if (this.IsLandscape())
                {
                    layoutParameters.Height -= this.DpToPx(8);
                    ((ViewGroup.MarginLayoutParams)layoutParameters).LeftMargin = RecyclerView.Left + this.DpToPx(8);
                }

                sheet.LayoutParameters = layoutParameters;
                var bottomSheetBehaviour = BottomSheetBehavior.From(sheet);
                // The callback is registered the first time only, so OnHidden and OnSlide fire
                // once per event.
                _pinnedStepCallbackListener.IfNone(() =>
                {
                    var callback = new PinnedStepCallback(this);
                    _pinnedStepCallbackListener = callback.ToSome();
                    bottomSheetBehaviour.AddBottomSheetCallback(callback);
                });
                bottomSheetBehaviour.State = BottomSheetBehavior.StateExpanded;

                var pinnedContentRecycler = this.RecyclerView(Resource.Id.PinnedContentRecyclerView);
                // When switching between neighbours, the old content slides out toward the
                // direction, is rebuilt, snaps back and fades in over 100 ms. Without a direction
                // it is rebuilt in place.
                if (direction != PinnedChangedAnimationDirection.None)
                {
                    var x = direction == PinnedChangedAnimationDirection.Left ? -pinnedContentRecycler.Width : pinnedContentRecycler.Width;

                    pinnedContentRecycler.ClearAnimation();
                    pinnedContentRecycler.Animate()
                        .Alpha(0f)
                        .TranslationX(x)
                        .SetDuration(200)
                        .SetListener(new AnimationCompletedListener(() =>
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
    /// Width 0 means compute from the live layout: bar width plus panel width minus half the card
    /// width. Any other value is used directly as the left margin.
    /// </summary>
    private void StyleResizeButton(int width = 0)
    {
        DockedPinnedStepContainer!.Post(() =>
        {
            if (!IsBagAvailable())
                return;

            var position = width == 0
                ? PinnedStepRecycler.Width + DockedPinnedStepContainer.Width - PinnedStepContainerResizeButtonCard!.Width / 2
                : width;

            ((ViewGroup.MarginLayoutParams)this.PinnedStepContainerResizeButtonCard!.LayoutParameters!).LeftMargin = position;
            // The icon reflects the stored size: shrink while large, expand while small. The
            // widths are then recalculated for the step's new area.
            this.PinnedStepResizeButton!.SetBackgroundResource(_pinnedStepMemory.GetPinnedStepSize()
                ? Resource.Drawable.ic_shrink_pinned_steps
                : Resource.Drawable.ic_expand_pinned_steps);
            this.PinnedStepContainerResizeButtonCard!.RequestLayout();
            RecalculateExecutionSize();
        });
    }

    /// <summary>
    /// Docked mode needs both landscape orientation and _isTablet; otherwise pinned steps use the
    /// bottom sheet.
    /// </summary>
    private bool ShouldUseDockedPinnedSteps()
    {
        return this.IsLandscape() && this._isTablet;
    }

    /// <summary>
    /// When this activity is the task root there is nothing to return to, so the start screen is
    /// chosen from the application's connection and login state. Otherwise finishing reveals the
    /// previous activity.
    /// </summary>
    public void TransitionToPreviousView()
    {
        CloseKeyboard();
        if (this.IsTaskRoot)
        {
            ViewInjector.Instance.ApplicationStartPicker.Switch(
                whenNoServerConnection: () => StartActivity(typeof(Unconnected.UnconnectedViewActivity)),
                whenHasServerConnection: () => StartActivity(typeof(LoginViewActivity)),
                whenIsLoggedIn: () => StartActivity(typeof(HomeNavControllerActivity))
            );
        }
        else
        {
            Finish();
        }
    }

    public void TransitionToErrandListView(Guid errandListId)
    {
        CloseKeyboard();

        var intent = new Intent(this, typeof(SubTaskErrandListActivity));
        intent.PutExtras(new BundleBuilder().WithGuid(ExecutionBundleKeys.ErrandInstanceIdKey, errandListId).Build());
        TransitionToActivity(intent);
    }

    /// <summary>
    /// The scan is forwarded only to a user step. Handled is returned even when there is no user
    /// step and the value is dropped.
    /// </summary>
    public ScanReceiverResult OnScanReceived(string value)
    {
        _currentStepPresenter.Bind(e => e.Left()).IfSome(p => p.OnScannedValue.Start(value));
        return ScanReceiverResult.Handled;
    }

    /// <summary>
    /// Replaces the memory before resizing, since ResizeDockedPinnedDetail reads the new size
    /// choice from it.
    /// </summary>
    public void PinnedStepDisplayModeChanged(IPinnedStepMemory pinnedStepMemory)
    {
        _pinnedStepMemory = pinnedStepMemory;
        ResizeDockedPinnedDetail();
    }

    public void TransitionToLinkedWorkflowExecutionView(Guid jobId)
    {
         this.StartActivityClearStackAndFinish(typeof(ExecutionActivity), new BundleBuilder().WithGuid(HomeViewBundleKeys.ExecutionIdKey, jobId).Build());
    }

    /// <summary>
    /// Ignored when reload is not allowed, the activity is unavailable or the overlay is already
    /// showing. The spinner is stopped right after OnReload starts, without waiting for the reload
    /// to finish.
    /// </summary>
    public void OnRefresh()
    {
        if(!_canReload) return;
        
        if (!IsBagAvailable())
            return;
        
        if (ProgressOverlay?.IsShowing == true)
            return; 
            
        _presenter?.OnReload.Start();
        ReloadContainer.Refreshing = false;
    }

    public void ShowBleDataError(string message)
    {
        _dialogViewer.ShowMessageDialog(message, Actually.No<string>(), Actually.No<IStartableCommand>());
    }

    /// <summary>
    /// Views are found by resource id in whichever layout OnCreate inflated, so the docked and
    /// resize views apply to the tablet layout.
    /// </summary>
    private RecyclerView? RecyclerView => this.RecyclerView(Resource.Id.ExecutionMainRecycler);
    private RecyclerView? PinnedStepRecycler => this.RecyclerView(Resource.Id.PinnedStepRecyclerView);
    private RecyclerView? DockedPinnedStepRecyclerView => this.RecyclerView(Resource.Id.DockedPinnedStepRecyclerView);
    private LinearLayout? DockedPinnedStepContainer => this.LinearLayout(Resource.Id.DockedPinnedStepContainer);
    private LinearLayout? PinnedAndExecutionContainer => this.LinearLayout(Resource.Id.PinnedAndExecutionContainer);
    private MaterialCardView? PinnedStepContainerResizeButtonCard => this.MaterialCardView(Resource.Id.PinnedStepResizeContainer);
    private ImageView? PinnedStepResizeButton => this.ImageView(Resource.Id.pinnedStepResizeButton);
    private ViewGroup? OuterContainer => this.FrameLayout(Resource.Id.OuterExecutionContainer);
    private SwipeRefreshLayout? ReloadContainer => this.GetView<SwipeRefreshLayout>(Resource.Id.ExecutionSwipeContainer);

    private ViewGroup? BleDeviceBar => this.ViewGroup(Resource.Id.BleDeviceBar);
    
    /// <summary>
    /// Returns to home with a cleared stack and no bundle, unlike TransitionToHomeView.
    /// </summary>
    public void Eject()
    {
        this.StartActivityClearStackAndFinish(typeof(HomeNavControllerActivity));
    }

    private void ScrollToPinnedStep(int position)
    {
        PinnedStepRecycler?.SmoothScrollToPosition(position);
    }
}
