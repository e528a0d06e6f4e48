/*
 * Shows one inbox's tasks and categories in a RecyclerView, with a toolbar search box, a calendar
 * toggle and a sorter control, and forwards user actions to an inbox presenter. OnCreateView
 * resolves the inbox id, inflates the layout and hands itself to ViewInjector, and Inject then
 * enrols with the presenter and starts OnInitialize. Initialize colours the toolbar and runs
 * OnStarted under the load mask, and Started builds the adapter from the items and a saved view
 * state. Sort mode, search text and selected day are gathered into an InboxViewState and pushed to
 * OnChangeViewState, while scroll position and an execution flag survive through the
 * instance-state bundle.
 */
namespace ElbeRix.Flow.Client.Android.NG.Home.Inboxes;

using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Graphics;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Execution;
using Framework;
using Framework.Util;
using Presenter;
using Presenter.Home;
using Presenter.Home.Inboxes;
using Presenter.Shared;
using Presenter.Shared.Network;
using Presenter.Utilities;
using Presenter.Values;
using Shared;
using Shared.Graphics;
using Shared.Listeners;
using Shared.Util;
using Shared.Util.Recycler;
using static global::Android.Views.View;
using static Framework.Util.Actually;
using static Framework.Util.MaybeExtensions;
using static Presenter.Unenroller;

public class InboxViewFragment : Fragment, IInboxViewFragment, IOnClickListener, IDayCalendarClickListener, IInboxTaskClickListener, IWorkflowClickListener, IViewFinder
{
    /// <summary>
    /// Holds the unenroller returned by presenter.Enrol in Inject; OnDestroy unenrols through it.
    /// </summary>
    readonly SingleUse<Unenroller> _presenterUnenroller = new();
    string? _searchFilter;
    Guid _inboxId;
    SearchView _searchView = null!;
    InboxSorterControl _inboxSorterControl = null!;
    InboxAdapter _inboxAdapter = null!;
    IInboxPresenter _presenter = null!;
    ViewDisposalBag? _bag;
    IInboxStrings _strings = null!;
    ILoadMask _progressOverlay = null!;
    /// <summary>
    /// Filled in OnViewStateRestored and applied only after the adapter is set in
    /// InitializeFromSavedState, so the layout manager has items to scroll to.
    /// </summary>
    IMaybe<IParcelable>? _scrollState = No<IParcelable>();
    IColorMixer? _colorMixer;
    ColorCode? _bannerColor;
    /// <summary>
    /// Pending action for the next Started call; OnResume sets it to hide the overlay it shows
    /// while the presenter is still reloading.
    /// </summary>
    IMaybe<Action>? _extraReloadAction = No<Action>();
    IIconResolver _iconResolver = null!;
    /// <summary>
    /// Set at the end of OnCreateView so the first OnResume skips pushing view state, since
    /// GetCurrentViewState needs the sorter control and adapter that only InitializeFromSavedState
    /// creates.
    /// </summary>
    bool _beingCreated;
    /// <summary>
    /// True from TransitionToExecutionView until the next OnResume, which then reloads the menu;
    /// also saved so it survives recreation of the fragment.
    /// </summary>
    bool _transitionToExecution;
    IOnlinenessStatusProvider? _onlinessStatusProvider;

    static int ResourceMenu => Resource.Menu.menu_inbox;

    public InboxViewFragment()
    {
    }

    public InboxViewFragment(int contentLayoutId) : base(contentLayoutId)
    {
    }

    //See https://github.com/xamarin/monodroid/issues/362
    protected InboxViewFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) :
        base(javaReference, transfer)
    {
    }

    public override void OnSaveInstanceState(Bundle outState)
    {
        outState.PutBoolean(HomeViewBundleKeys.StartedExecutionStateKey, _transitionToExecution);

        // WARNING: This original code caused crashes as parts of the transitionviewmodel can have been disposed before.
        // This caused a crash once you return from the Executing View Activity to the Execution Group View Activity.
        if (IsBagAvailable())
        {
            // Only read when the disposal bag exists and is not destroyed, so the recycler view
            // lookup is not made through a destroyed bag.
            outState.PutParcelable("se.elberix.flow.shared.SCROLL_STATE", InboxRecyclerView?.GetLayoutManager()?.OnSaveInstanceState());
        }

        base.OnSaveInstanceState(outState);
    }

    public override void OnViewStateRestored(Bundle? savedInstanceState)
    {
        if (savedInstanceState is not null &&
            savedInstanceState.ContainsKey(HomeViewBundleKeys.StartedExecutionStateKey))
        {
            _transitionToExecution =
                savedInstanceState.GetBoolean(HomeViewBundleKeys.StartedExecutionStateKey);
        }

        if (savedInstanceState is not null &&
            savedInstanceState.ContainsKey("se.elberix.flow.shared.SCROLL_STATE"))
        {
            // From API 33 the typed GetParcelable overload is used; below it the untyped one. A
            // missing or non-parcelable value becomes None.
            if (OperatingSystem.IsAndroidVersionAtLeast(33))
            {
                _scrollState = (savedInstanceState!
                    .GetParcelable("se.elberix.flow.shared.SCROLL_STATE", Java.Lang.Class.FromType(typeof(LinearLayoutManager.SavedState))) as IParcelable)
                    ?.ToMaybe() ?? new None<IParcelable>();
            }
            else
            {
                _scrollState = (savedInstanceState.GetParcelable("se.elberix.flow.shared.SCROLL_STATE") as IParcelable)
                    ?.ToMaybe() ?? new None<IParcelable>();
            }
        }

        base.OnViewStateRestored(savedInstanceState);
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup? container,
        Bundle? savedInstanceState)
    {
        // The inbox id is looked up in the fragment arguments first, then the parent fragment's
        // arguments, then the activity intent extras.
        var maybeInboxId = Arguments?.TryGetGuid(HomeViewBundleKeys.InboxIdKey) ?? No<Guid>();

        if (maybeInboxId.IsNone())
            maybeInboxId = ParentFragment?.Arguments?.TryGetGuid(HomeViewBundleKeys.InboxIdKey) ?? No<Guid>();

        if (maybeInboxId.IsNone())
            maybeInboxId = Activity?.Intent?.Extras?.TryGetGuid(HomeViewBundleKeys.InboxIdKey) ?? No<Guid>();

        // With no id in any of the three places the view cannot work, so creation fails with
        // ProgrammerSanityException.
        maybeInboxId.Switch(inboxId => _inboxId = inboxId,
            () => throw new ProgrammerSanityException("Inbox ID was not in intent or arguments bundle"));

        Context!.Theme!.ApplyStyle(Resource.Style.ThemeOverlay_AppCompat_Flow, true);

        var view = inflater.Inflate(Resource.Layout.inboxview_v3, null)!;

        // GetView resolves through this bag, so view lookups return null before this point.
        _bag = new ViewDisposalBag(view);

        // Inside an InboxDialogFragment the toolbar is not made the action bar; Initialize
        // inflates the menu onto the toolbar directly instead.
        if (ParentFragment is not InboxDialogFragment)
        {
            HasOptionsMenu = true;

            ((AppCompatActivity?)Activity)?.SetSupportActionBar(this.GetView<Toolbar>(Resource.Id.tool_bar));
            ((AppCompatActivity?)Activity)?.SupportActionBar!.SetDisplayHomeAsUpEnabled(true);
            ((AppCompatActivity?)Activity)?.SupportActionBar!.SetDefaultDisplayHomeAsUpEnabled(true);
        }
        
        InboxRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
        // The layout manager is set before injection because the presenter flow started by Inject
        // ends in an adapter being attached to this recycler view.
        ViewInjector.Instance.Inject(_inboxId, this);

        _beingCreated = true;

        return view;
    }

    public override void OnResume()
    {
        base.OnResume();

        // The null check on the overlay covers the case where Inject has not run yet.
        if (_transitionToExecution && _progressOverlay is not null)
        {
            // This is needed to ensure that the progress overlay is hidden when coming back from execution
            _transitionToExecution = false;

            // The flag is cleared either way, but the menu is reloaded only when the provider
            // reports the device online.
            if (_onlinessStatusProvider?.IsOnline() == true)
            {
                _presenter.OnReloadMenu
                    .InLoadMask(_progressOverlay!)
                    .Run();
            }
        }
        else if(_presenter.IsReloading() && _progressOverlay is not null)
        {
            // During a reload operation the help file is preloaded. This menu is supposed to be created at the end of that operation.
            // But while that operation is still active and users go in and out of this fragment, they'll experience the reload visually 
            _extraReloadAction = Yes<Action>(_progressOverlay!.Hide);
            _progressOverlay!.Show();
        }

        // Every resume after the first re-sends the current view state to the presenter.
        if(!_beingCreated)
        {
            _presenter.OnChangeViewState.Start(GetCurrentViewState());
        }
        else
        {
            _beingCreated = false;
        }
    }

    void CreateOptionsMenu(IMenu menu, global::Android.Graphics.Color textColor, Toolbar toolbar)
    {
        toolbar.SetTitleTextColor(textColor);

        // The using declarations dispose the managed wrappers of the menu items and views once the
        // listeners are attached.
        using var searchItem = menu.FindItem(Resource.Id.action_inbox_search)!;

        _searchView = (searchItem.ActionView as SearchView)!;

        if (ParentFragment is not InboxDialogFragment)
        { 
            _searchView!.MaxWidth = int.MaxValue;
        }

        // The first handler only forwards empty text, treating it as clearing the filter; the
        // second forwards any text.
        _searchView.SetOnQueryTextListener(new QueryTextListener(text =>
            {
                if (string.IsNullOrEmpty(text))
                {
                    QueryTextChangeHandler(string.Empty);
                }
            }, QueryTextChangeHandler));

        _searchView.SetOnCloseListener(new CloseActionListener(() => QueryTextChangeHandler(string.Empty)));

        // Relies on Initialize having stored the banner colour; in the dialog path this method is
        // called from Initialize after that assignment.
        _searchView.SetSearchViewAppropriateColor(_bannerColor!.Value, _colorMixer!);

        using var calendarItem = menu.FindItem(Resource.Id.action_inbox_calendar)!;
        using var layout = (ViewGroup) calendarItem.ActionView!;
        using var button = layout.FindViewById<global::Android.Widget.ImageView>(Resource.Id.icon);

        button!.SetColorFilter(textColor, PorterDuff.Mode.SrcIn);

        // Tapping the calendar toggles it, reports the new view state, and scrolls to the top when
        // the calendar becomes visible so it is seen.
        layout.SetOnClickListener(new ActionClickListener(
            () =>
            {
                _inboxAdapter.ToggleCalendar();
                UpdateViewState();

                if (_inboxAdapter.IsCalendarVisible)
                {
                    InboxRecyclerView.SmoothScrollToTop();
                }
            }));

        toolbar.SetNavigationOnClickListener(this);
    }

    public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
    {
        Activity!.MenuInflater.Inflate(ResourceMenu, menu);

        var toolbar = this.GetView<Toolbar>(Resource.Id.tool_bar);

        var textColor = GetTextColor();

        CreateOptionsMenu(menu, textColor, toolbar!);

        if (ParentFragment is not InboxDialogFragment)
        {
            // Assumes the toolbar's first child is the navigation button so it can be tinted like
            // the title.
            using var backButton = (AppCompatImageButton)toolbar!.GetChildAt(0)!;

            backButton.SetColorFilter(textColor, PorterDuff.Mode.SrcIn);
        }
    }

    global::Android.Graphics.Color GetTextColor() =>
        _colorMixer!.CreateTextColor(_bannerColor!.Value).ToAndroidColor();

    /// <summary>
    /// Repeated identical text is ignored; for example a change to "ab" followed by a submit of
    /// "ab" reports view state once. UpdateViewState reads the query from the search view, not from
    /// _searchFilter, so updating the field afterwards does not change what is sent.
    /// </summary>
    void QueryTextChangeHandler(string text)
    {
        if (_searchFilter == text)
            return;

        UpdateViewState();

        _searchFilter = text;
    }

    public void Inject(
        IInboxPresenter presenter,
        IIconResolver iconResolver,
        IInboxStrings strings,
        IColorMixer colorMixer,
        IOnlinenessStatusProvider onlinenessStatusProvider)
    {
        // Enrolment comes first so the unenroller is held even if a later step throws.
        _presenterUnenroller.Put(presenter.Enrol(this));
        _onlinessStatusProvider = onlinenessStatusProvider;
        _presenter = presenter;
        _iconResolver = iconResolver;
        _strings = strings;
        _colorMixer = colorMixer;

        // A dialog host gets its own overlay over the content root; otherwise the hosting
        // LoggedInActivity's overlay is shared.
        if (ParentFragment is InboxDialogFragment fragment)
        {
            _progressOverlay = new DialogFragmentProgressOverlay(fragment.Dialog!.LayoutInflater, this.GetView<ViewGroup>(Resource.Id.content_root));
        }
        else
        {
            _progressOverlay = ((LoggedInActivity)Activity!).ProgressOverlay;
        }

        _presenter.OnInitialize.Start();
    }

    public void Initialize(string inboxTitle, ColorCode bannerColor)
    {
        _bannerColor = bannerColor;
        var toolbar = this.GetView<Toolbar>(Resource.Id.tool_bar);
        toolbar!.SetBackgroundColor(bannerColor.ToAndroidColor());

        if (ParentFragment is InboxDialogFragment)
        {
            // In a dialog there is no options menu callback, so the menu is inflated and wired
            // here once the banner colour is known.
            toolbar.InflateMenu(ResourceMenu);
            CreateOptionsMenu(toolbar.Menu, GetTextColor(), toolbar);

            toolbar.Title = inboxTitle;
        }
        else
        {
            Activity!.Title = inboxTitle;
        }

        _presenter.OnStarted
            .InLoadMask(_progressOverlay)
            .Run();
    }

    public void Started(IInboxSavedStateProvider viewStateProvider, IReadOnlyList<IEither<InboxTask, InboxCategory>> items,
        ITaskCalendarInfo taskCalendarInfo)
    {
        // The saved view state supplies sort mode, search and selected day for the new adapter.
        InitializeFromSavedState(viewStateProvider.Get(), items, taskCalendarInfo);

        // The pending action runs once and is then cleared, so a later Started does not hide the
        // overlay again.
        _extraReloadAction?.IfSome(action => 
        { 
            action.Invoke(); 
            _extraReloadAction = No<Action>(); 
        });
    }

    void InitializeFromSavedState(InboxViewState viewState, IReadOnlyList<IEither<InboxTask, InboxCategory>> items, ITaskCalendarInfo taskCalendarInfo)
    {
        // The calendar starts visible only when the saved state has a date; the selected day is
        // that date's date part, or now when there is none.
        _inboxAdapter = new InboxAdapter(items, viewState.ForDate.IsSome(), viewState.ForDate.Select(date => date.Date).Otherwise(DateTime.Now), _iconResolver, this, taskCalendarInfo ,this, _strings, new ColorMixer());
        InboxRecyclerView.SetAdapter(_inboxAdapter.ToRealAdapter());

        _scrollState?.IfSome(state => InboxRecyclerView.GetLayoutManager()!.OnRestoreInstanceState(state));

        _inboxSorterControl = this.GetView<InboxSorterControl>(Resource.Id.sorter_control_inbox)!;

        _inboxSorterControl!.Initialize(_strings, viewState.SortMode, UpdateViewState);

        // Search is restored last, after the sorter control exists.
        viewState.Search.IfSome(RestoreSearch);
    }

    void RestoreSearch(string text)
    {
        _searchFilter = text;
        // The search view is expanded before the query is set; SetQuery is called with submit set
        // to true.
        _searchView!.Iconified = false;
        _searchView!.SetQuery(text, true);
    }

    /// <summary>
    /// None when the query is null or empty, so a blank search is never stored in the view state.
    /// </summary>
    IMaybe<string> GetCurrentSearch() =>
        Actually.IfNotNullOrEmpty(_searchView?.Query).Then(() => _searchView!.Query!);

    InboxViewState GetCurrentViewState() =>
        new(_inboxSorterControl!.GetCurrentSortMode(), GetCurrentSearch(), _inboxAdapter.SelectedDay);

    void UpdateViewState() =>
        _presenter.OnChangeViewState.Start(GetCurrentViewState());

    public void TransitionToExecutionView(Guid executionId)
    {
        var intent = new Intent(Context, typeof(ExecutionActivity));

        intent.PutExtras(
            new BundleBuilder()
                .WithGuid(HomeViewBundleKeys.ExecutionIdKey, executionId)
                .WithGuid(HomeViewBundleKeys.InboxIdKey, _inboxId)
                .Build()!);

        // Set before starting the activity so the next OnResume knows it is returning from
        // execution.
        _transitionToExecution = true;

        Activity?.StartActivity(intent);
    }

    public void CloseInbox()
    {
        // Closing the inbox behaves like a back press.
        Activity?.OnBackPressedDispatcher.OnBackPressed();
    }

    public void TransitionToLoginView()
    {
    }

    public void UpdateItems(IReadOnlyList<IEither<InboxTask, InboxCategory>> items, ITaskCalendarInfo taskCalendarInfo)
    {
        _inboxAdapter.ReplaceItems(items, taskCalendarInfo);
    }

    public void WorkflowClicked(Workflow workflow)
    {
    }

    public void OnDaySelectedChanged(DateTime date)
    {
        UpdateViewState();
    }

    public override void OnDestroy()
    {
        // The views are released first; unenrolment from the presenter runs after base.OnDestroy.
        _bag?.Dispose();
        _inboxSorterControl?.DisposeBag();
        base.OnDestroy();
        _presenterUnenroller.Do(u => u.Unenrol());
    }

    public void InboxTaskClicked(InboxTask inboxTask) =>
        _presenter
            .OnStartItem
            .InLoadMask(_progressOverlay)
            .Run(inboxTask);

    public void OnClick(View? v) =>
        Activity?.OnBackPressedDispatcher.OnBackPressed();

    bool IsBagAvailable() =>
        _bag is not null && !_bag!.IsDestroyed();

    public TView? GetView<TView>(int id) where TView : View =>
        _bag?.GetView<TView>(id);

    /// <summary>
    /// Looked up on each access through the view bag rather than cached in a field.
    /// </summary>
    RecyclerView InboxRecyclerView =>
        this.RecyclerView(Resource.Id.recycler_view);
}
