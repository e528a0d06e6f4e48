/*
 * Shows one grid row as an editable user step in a RecyclerView, with previous and next arrows in
 * its own toolbar. OnCreateView reads the row id and instance id and inflates the layout. OnResume
 * hands the row id to ViewInjector, and Inject enrols this fragment with the grid detail
 * presenter, starts its initialization and registers for external scans. The presenter then drives
 * Initialize and Update, and each of them rebuilds a user step presenter and virtual view for the
 * row. Navigating between rows runs a slide animation, and deleting a row runs a shrinking one.
 * OnDestroy undoes the enrolment and the scanner registration.
 */
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.Adapter;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using Fragment = AndroidX.Fragment.App.Fragment;
using Object = Java.Lang.Object;
using View = Android.Views.View;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Detail;

public class GridDetailFragment :
    EjectableFragment,
    IViewFinder,
    IGridDetailView,
    IExternalScannerReceiver
{
    /// <summary>
    /// The dependencies below stay null until Inject runs; members that dereference them with !
    /// assume Inject came first.
    /// </summary>
    private IControlPresenterFactory? _controlPresenterFactory;
    private IGridDetailPresenter? _presenter;
    private ViewDisposalBag? _bag;
    private string? _instanceId;
    private Guid _gridRowId;
    private ColorCode? _buttonColorCode;
    private IMenuItem? _nextItem;
    private IMenuItem? _previousItem;
    /// <summary>
    /// _isNew, _hasNext, _hasPrevious and _titleText cache the last Bind arguments so that
    /// BindToolbar can reapply them whenever the menu is recreated.
    /// </summary>
    private bool _isNew;
    private bool _hasNext;
    private bool _hasPrevious;
    private string? _titleText;
    private Action? _closeAction;
    private ILoadMask? _loadMask;
    private IIconResolver? _iconResolver;
    private IUserStepStrings? _userStepStrings;
    private IExternalScanner? _externalScanner;
    private IGridStrings? _gridStrings;
    private IFeedbackService? _errorFeedbackService;
    /// <summary>
    /// Replaced on every Bind; scanned values always go to the newest one.
    /// </summary>
    private IUserStepPresenter? _userStepPresenter;
    private PermissionHandler? _permissionHandler;

    /// <summary>
    /// Holds the unenroller returned by enrolling with the presenter, so OnDestroy can undo the
    /// enrolment.
    /// </summary>
    private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
    /// <summary>
    /// The view that had focus when the screen turned busy; it is restored once and then cleared
    /// when the busy state ends.
    /// </summary>
    private IMaybe<View> _focusedView = Actually.No<View>();

    public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
    {
        // The activity intent extras are checked first, then this fragment's arguments, then the
        // parent fragment's arguments; the first non-null result wins.
        var gridRowId = Activity?.Intent?.Extras?.GetGuid(ExecutionBundleKeys.GridRowIdKey)
            ?? Arguments?.GetGuid(ExecutionBundleKeys.GridRowIdKey)
            ?? ParentFragment?.Arguments?.GetGuid(ExecutionBundleKeys.GridRowIdKey);

        _instanceId = ((global::Android.App.Activity?)Activity)?.Intent?.Extras?.GetString(ExecutionBundleKeys.GridInstanceIdKey) ??
            Arguments?.GetString(ExecutionBundleKeys.GridInstanceIdKey) ??
            ParentFragment?.Arguments?.GetString(ExecutionBundleKeys.GridInstanceIdKey);

        // A missing id and Guid.Empty are both rejected, before any layout is inflated.
        if (gridRowId is not { } nonNull || nonNull == Guid.Empty)
        {
            throw new ProgrammerSanityException("GridId was not in intent or arguments bundle");
        }

        // A null or empty instance id is rejected as well.
        if (string.IsNullOrEmpty(_instanceId))
        {
            throw new ProgrammerSanityException("GridInstanceId was not in intent or arguments bundle");
        }

        _gridRowId = nonNull;

        var view = inflater.Inflate(Resource.Layout.GridDetailFragment, null);
        // All later GetView lookups go through this bag, so they return null before OnCreateView
        // has run.
        _bag = new ViewDisposalBag(view!);

        // Needed for OnCreateOptionsMenu to be called; the fragment's own toolbar then becomes the
        // support action bar.
        HasOptionsMenu = true;

        (Activity as AppCompatActivity)?.SetSupportActionBar(this.GetView<Toolbar>(Resource.Id.GridDetailToolbar));

        // Adds 16 dp of spacing, converted to pixels for this view's display density.
        RecyclerView.AddItemDecoration(
            new ExecutionSpacerDecoration(Shared.Util.ViewExtensions.DpToPx(view!, 16)));

        return view;
    }

    public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
    {
        inflater.Inflate(Resource.Menu.GridDetailMenu, menu);

        // Both arrows get click handlers that start the presenter's move commands.
        _previousItem = menu.FindItem(Resource.Id.GridDetailPrevious);
        _previousItem!.SetOnMenuItemClickListener(new ActionMenuClickListener(MovePrevious));

        _nextItem = menu.FindItem(Resource.Id.GridDetailNext);
        _nextItem!.SetOnMenuItemClickListener(new ActionMenuClickListener(MoveNext));

        base.OnCreateOptionsMenu(menu, inflater);

        // If this runs before any Bind, the cached defaults apply: _isNew is false, so both arrows
        // show, while _hasNext and _hasPrevious are false, so both are disabled, and the title is
        // null.
        BindToolbar();
    }

    public override void OnResume()
    {
        base.OnResume();
        // Injection is requested every time the fragment resumes, keyed by the row id wrapped as
        // GridRowId.
        ViewInjector.Instance.Inject((GridRowId)_gridRowId, this);
    }

    public TView? GetView<TView>(int id) where TView : View
    {
        return _bag?.GetView<TView>(id);
    }

    public void Inject(IControlPresenterFactory controlPresenterFactory, IGridDetailPresenter presenter, Action closeAction, ILoadMask loadMask, IIconResolver iconResolver, IUserStepStrings userStepStrings, IGridStrings gridStrings, IExternalScanner externalScanner, IFeedbackService errorFeedbackService, PermissionHandler permissionHandler)
    {
        _iconResolver = iconResolver;
        _closeAction = closeAction;
        _presenter = presenter;
        _loadMask = loadMask;
        _gridStrings = gridStrings;
        _controlPresenterFactory = controlPresenterFactory;
        _userStepStrings = userStepStrings;
        _externalScanner = externalScanner;
        _errorFeedbackService = errorFeedbackService;
        _permissionHandler = permissionHandler;

        // Enrols this fragment as the presenter's view before initialization starts; the returned
        // unenroller is kept for OnDestroy.
        _presenterUnenroller.Put(_presenter.Enrol(this));

        _presenter.OnInitialize.Start();

        // Scanner registration is paired with UnregisterScannerReceiver in OnDestroy.
        _externalScanner.RegisterScannerReceiver(this);
    }

    public void Initialize(IEnumerable<IGridCellSelector> cellSelectors, bool isNew, string titleText, bool hasPrevious, bool hasNext, bool isDeletable, bool isBusy, ColorCode buttonColorCode)
    {
        // Must be stored before Bind, which reads _buttonColorCode!.Value; Update therefore
        // depends on Initialize having run first.
        _buttonColorCode = buttonColorCode;

        this.GetView<Toolbar>(Resource.Id.GridDetailToolbar)!.SetBackgroundColor(SharedValues.ActionBarColor);

        RecyclerView.SetLayoutManager(new LinearLayoutManager(Context));

        Bind(cellSelectors, isNew, titleText, hasPrevious, hasNext, isDeletable);

        // If the presenter is already busy, the mask is shown at once; UpdateBusyness(false) hides
        // it later.
        if (isBusy)
        {
            _loadMask!.Show();
        }
    }

    public void Update(GridDetailMovement movement, IEnumerable<IGridCellSelector> cellSelectors, bool isNew, string titleText, bool hasPrevious, bool hasNext, bool isDeletable, bool isBusy)
    {
        // Deleted uses the shrink-away animation; every other movement slides, and only MovedNext
        // counts as forward. The rebind runs in the animation's completion callback, so the
        // content changes while it is invisible.
        if (movement == GridDetailMovement.Deleted)
        {
            AnimateDisappear(() =>
            {
                Bind(cellSelectors, isNew, titleText, hasPrevious, hasNext, isDeletable);
                BindToolbar();
            });
        }
        else
        {
            AnimateStep(movement == GridDetailMovement.MovedNext, () =>
            {
                Bind(cellSelectors, isNew, titleText, hasPrevious, hasNext, isDeletable);
                BindToolbar();
            });
        }
    }

    private void MoveNext()
    {
        _presenter!.OnMoveNext.Start();
    }

    private void MovePrevious()
    {
        _presenter!.OnMovePrevious.Start();
    }

    private void AnimateStep(bool forward, System.Action action)
    {
        // Forward slides the list up by its own height and backward slides it down; for a height
        // of 800 px the offset is -800 or 800.
        var yOffset = forward ? -RecyclerView.Height : RecyclerView.Height;

        RecyclerView.ClearAnimation();
        // Fades out over 100 ms, then rebinds, resets the translation and fades back in. Clearing
        // the listener on the second animation keeps the completion action from running again.
        RecyclerView.Animate()
            .Alpha(0)
            .TranslationY(yOffset)
            .SetDuration(100)
            .SetListener(new AnimationCompletedListener(() =>
            {
                action();
                RecyclerView.TranslationY = 0;
                RecyclerView.Animate()
                    .Alpha(1)
                    .SetListener(null);
            }));
    }

    private void AnimateDisappear(System.Action action)
    {
        // For a list 600 px wide and 800 px tall, the list moves 300 px left and 800 px down while
        // it shrinks to 20% size and fades over 200 ms.
        var yOffset = RecyclerView.Height;
        var xOffset = -RecyclerView.Width / 2;
        var scaleXY = 0.2f;

        RecyclerView.ClearAnimation();
        RecyclerView.Animate()
            .Alpha(0)
            .TranslationX(xOffset)
            .TranslationY(yOffset)
            .ScaleX(scaleXY)
            .ScaleY(scaleXY)
            .SetDuration(200)
            .SetListener(new AnimationCompletedListener(() =>
            {
                action();
                RecyclerView.TranslationY = 0;
                RecyclerView.TranslationX = 0;
                // Every transform is reset before the fade-in, so the next row appears at its
                // normal position and size.
                RecyclerView.ScaleX = RecyclerView.ScaleY = 1;
                RecyclerView.Animate()
                    .Alpha(1)
                    .SetListener(null);
            }));
    }

    /// <summary>
    /// Runs the injected close action directly, without the keyboard hiding or new-row deletion
    /// that Closing performs.
    /// </summary>
    public void Close()
    {
        _closeAction!();
    }

    /// <summary>
    /// New rows never offer deletion; existing rows offer it only when isDeletable is true.
    /// </summary>
    private GridDetailOption CreateGridDetailOption(bool isNew, bool isDeletable)
    {
        if (isNew)
        {
            return GridDetailOption.None;
        }

        if (isDeletable)
        {
            return GridDetailOption.Delete;
        }

        return GridDetailOption.None;
    }

    private void Bind(IEnumerable<IGridCellSelector> cellSelectors, bool isNew, string titleText, bool hasPrevious, bool hasNext, bool isDeletable)
    {
        _isNew = isNew;
        _titleText = titleText;
        _hasPrevious = hasPrevious;
        _hasNext = hasNext;

        // A fresh user step presenter is built from the row's cells, with Delete and Accept as its
        // callbacks, and it replaces the previous one.
        _userStepPresenter = GridRowToUserStepConverter.Create(
            cellSelectors,
            _controlPresenterFactory!,
            _userStepStrings!,
            _gridStrings!,
            _buttonColorCode!.Value,
            _errorFeedbackService!,
            CreateGridDetailOption(isNew, isDeletable),
            Delete,
            Accept,
            new MainLooperRunner());

        // A new virtual view is placed over the same RecyclerView, with a 24 spacer decoration and
        // full-width controls.
        var virtualView = new UserStepVirtualView(
            RecyclerView,
            new ExecutionSpacerDecoration(24),
            new ControlBinderFactory(_iconResolver!),
            ControlWidth.Whole);

        // The presenter and the virtual view are linked in both directions: the view is enrolled
        // with the presenter, and the presenter is injected into the view.
        _userStepPresenter.Enrol(virtualView);
        virtualView.Inject(_userStepPresenter);
    }

    private void Accept()
    {
        _presenter!.OnAccept.Start();
    }

    private void Delete()
    {
        // The presenter receives a dialog viewer built from this fragment's context as an
        // AppCompatActivity.
        _presenter!.OnDelete.Start(new DialogViewer(Context as AppCompatActivity));
    }

    private void BindToolbar()
    {
        // New rows hide both arrows; for existing rows, each arrow is enabled only when a row
        // exists in that direction.
        _nextItem!.SetVisible(!_isNew);
        _previousItem!.SetVisible(!_isNew);

        _nextItem.SetEnabled(_hasNext);
        _previousItem.SetEnabled(_hasPrevious);

        (Activity as AppCompatActivity)?.SupportActionBar!.SetDisplayHomeAsUpEnabled(true);
        (Activity as AppCompatActivity)?.SupportActionBar!.SetDefaultDisplayHomeAsUpEnabled(true);

        this.TextView(Resource.Id.GridDetailToolbarTitle)!.Text = _titleText;
    }

    /// <summary>
    /// Hides the soft keyboard first, then discards a new row through Delete or closes an existing
    /// row through the close action.
    /// </summary>
    public void Closing()
    {
        if (Activity!.GetSystemService("input_method") is InputMethodManager imm)
        {
            var windowToken = View!.WindowToken;
            imm.HideSoftInputFromWindow(windowToken, 0);
        }

        if (_isNew)
        {
            Delete();
        }
        else
        {
            _closeAction!();
        }
    }

    public override void OnDestroy()
    {
        // The view bag is disposed before the base call; unenrolment and scanner unregistration
        // follow, and the null checks cover the case where Inject never ran.
        _bag?.Dispose();
        base.OnDestroy();

        _presenterUnenroller?.Do(u => u.Unenrol());
        _externalScanner?.UnregisterScannerReceiver(this);
    }

    public void UpdateBusyness(bool busy)
    {
        // When busy starts, the currently focused view (possibly none) is remembered and the mask
        // is shown. When busy ends, the mask is hidden and focus returns to that view once.
        if (busy)
        {
            _focusedView = Activity!.CurrentFocus.ToMaybe();
            _loadMask!.Show();
        }
        else
        {
            _loadMask!.Hide();
            _focusedView.IfSome(v =>
            {
                v.RequestFocus();
                _focusedView = Actually.No<View>();
            });
        }
    }

    public ScanReceiverResult OnScanReceived(string value)
    {
        // Scans are always reported as handled; this throws if no Bind has created a user step
        // presenter yet.
        _userStepPresenter!.OnScannedValue.Start(value);
        return ScanReceiverResult.Handled;
    }

    /// <summary>
    /// Looked up anew on each access through the view finder; the ! assumes the view exists.
    /// </summary>
    private RecyclerView RecyclerView => ViewFinderExtensions.RecyclerView(this, Resource.Id.GridDetailRecyclerView)!;

    public ScannerToken ReceiverToken { get; set; }

    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
    {
        // Permission results go to the injected handler, so a result that arrives before Inject
        // throws.
        _permissionHandler!.OnRequestResult(requestCode, permissions, grantResults);
    }
}
