/*
 * Runs the phone home screen: a presenter fills a RecyclerView with workflows, inboxes and an
 * offline area, through a chain of adapters (menu items, then an offline banner, then a logo row),
 * and adds toolbar search, swipe buttons per workflow, pull-to-refresh and a debug-log upload to
 * App Center. OnCreateView builds the view bag and swipe layout and then triggers injection, which
 * enrols the fragment with the presenter and starts initialization. The presenter answers through
 * Started and UpdateMenu, which rebuild the adapter chain each time. The list scroll position is
 * kept in _scrollState: actions that rebuild the list capture it first, and UpdateMenu restores it
 * only when the display mode has not changed. The options menu reads the banner colour and search
 * provider that Initialize stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Microsoft.AppCenter.Crashes;
using ElbeRix.Flow.Client.Android.NG.Composition;
using ElbeRix.Flow.Client.Android.NG.Execution;
using ElbeRix.Flow.Client.Android.NG.Home.Inboxes;
using ElbeRix.Flow.Client.Android.NG.Login;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Util;
using System.IO;
using System.IO.Compression;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace ElbeRix.Flow.Client.Android.NG.Home;

public class HomeViewPhoneFragment : FragmentBase,
    IHomeViewFragment,
    IWorkflowClickListener,
    IInboxClickListener,
    IOfflineAreaClickListener,
    SwipeRefreshLayout.IOnRefreshListener,
    IViewFinder
{
    /// <summary>
    /// The menu is cleared before inflating so that repeated calls do not stack duplicate items.
    /// Picking a search suggestion opens that result through the presenter under the progress
    /// overlay.
    /// </summary>
    public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
    {
        menu?.Clear();

        inflater.Inflate(Resource.Menu.main_home_view, menu);

        var searchView = menu?.FindItem(Resource.Id.menu_search)?.ActionView as SearchView;
        var auto = searchView?.FindViewById<AutoCompleteTextView>(Resource.Id.search_src_text);
        auto.SetDropDownBackgroundResource(Resource.Drawable.item_home_search_dropdown_background);
        auto.Adapter = new HomeSearchAdapter(Context, HomeSearchAdapter.HomeSearchResultResourceId,
            _searchProvider, _homeViewStrings, _iconResolver, _colorMixer,
            homeResultItem => _presenter.OpenSearchResult(homeResultItem).InLoadMask(_progressOverlay).Start());
        // An unlimited MaxWidth lets the expanded search field take the whole toolbar width, and
        // NoExtractUi keeps the keyboard from switching to full-screen text entry in landscape.
        searchView.MaxWidth = int.MaxValue;
        searchView.ImeOptions = (int)ImeFlags.NoExtractUi;

        searchView.SetSearchViewAppropriateColor(_bannerColor, _colorMixer);

        base.OnCreateOptionsMenu(menu, inflater);
    }

    /// <summary>
    /// The listener is attached to the FrameLayout action view rather than to the menu item. The
    /// cast throws if the item's action view is any other type.
    /// </summary>
    private void SetupMenuItemClick(IMenu menu, int resource, Action action)
    {
        var frameLayout = (FrameLayout)menu.FindItem(resource).ActionView;
        frameLayout.SetOnClickListener(new ActionClickListener(action));
    }

    /// <summary>
    /// Both Java wrappers are disposed on exit. If the item, its FrameLayout action view or the
    /// image view is missing, the method returns without tinting anything.
    /// </summary>
    private void SetMenuItemIconColor(IMenu menu, Color color, int menuItemResource, int imageViewResource)
    {
        using var toolbarWorkflowItem = menu?.FindItem(menuItemResource);
        using var toolbarWorkflowItemImageView =
            (toolbarWorkflowItem?.ActionView as FrameLayout)?.FindViewById<ImageView>(imageViewResource);
        if (toolbarWorkflowItemImageView == null)
        {
            return;
        }

        toolbarWorkflowItemImageView.SetColorFilter(color, PorterDuff.Mode.SrcIn);
    }

    /// <summary>
    /// Asks for confirmation first; choosing No runs an empty action, so nothing is collected or
    /// sent.
    /// </summary>
    private void OnDebugClick()
    {
        var dialogViewer = new DialogViewer(Activity as AppCompatActivity);
        dialogViewer.ShowQuestionDialog("Send app device logs", "Do you wish to fetch device logs and send to Developer?", true, "Yes", "No",
            FetchLogCatAndSendLogs, () => { }, false);
    }

    /// <summary>
    /// Runs a shell command that grants READ_LOGS to the app's own package, then reads a one-shot
    /// logcat dump (-d) line by line. The dump is sent to App Center Crashes as attachments on a
    /// manually tracked error.
    /// </summary>
    private void FetchLogCatAndSendLogs()
    {
        var pkg = Context.PackageName;
        Java.Lang.Runtime.GetRuntime().Exec("pm grant " + pkg + " android.permission.READ_LOGS");
        var reader = new Java.IO.BufferedReader(
            new Java.IO.InputStreamReader(Java.Lang.Runtime.GetRuntime().Exec("logcat -d").InputStream));
        var builder = new Java.Lang.StringBuilder();
        // ReadLine returns null at end of stream, which ends the loop. Each line gets its newline
        // back because ReadLine strips it.
        while (true)
        {
            var buffer = reader.ReadLine();
            if (buffer == null)
            {
                break;
            }

            builder.Append(buffer + "\n");
        }

        // Local iterator, run only when ToArray forces it in the TrackError call. A session-info
        // text attachment comes first, and only when the injector is an AndroidViewInjector
        // holding session data.
        IEnumerable<ErrorAttachmentLog> GetLogs()
        {
            if (ViewInjector.Instance is AndroidViewInjector { } injector &&
                injector.GetSessionData().TryGetValue(out var sessionData))
            {
                yield return ErrorAttachmentLog.AttachmentWithText($"User: {sessionData.User}\nServer: {sessionData.Server}", "sessionInfo.txt");
            }
            var content = builder.ToString();
            var fileName = "DeviceLog.txt";
            var bytes = Encoding.UTF8.GetBytes(content);

            byte[] zipBytes = null;
            using (var zipStream = new MemoryStream())
            {
                // leaveOpen is true so that zipStream stays readable after the archive is
                // disposed. The archive must be disposed before ToArray, because disposal writes
                // the zip directory that makes the bytes a valid archive.
                using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create, true))
                {
                    var entry = archive.CreateEntry(fileName, CompressionLevel.Optimal);
                    using (var entryStream = entry.Open())
                    using (var originalStream = new MemoryStream(bytes))
                    {
                        originalStream.CopyTo(entryStream);
                    }
                }
                zipBytes = zipStream.ToArray();
            }

            if (zipBytes == null)
            {
                yield return Microsoft.AppCenter.Crashes.ErrorAttachmentLog.AttachmentWithBinary(Compress(Encoding.UTF8.GetBytes(content)), "DeviceLog.txt.gzip", "application/octet-stream");
            }
            else
            {
                yield return Microsoft.AppCenter.Crashes.ErrorAttachmentLog.AttachmentWithBinary(zipBytes, "Information.gzip", "application/octet-stream");
            }
        }
        // No extra properties are passed. The exception type labels the report as a user-requested
        // debug upload rather than a real crash.
        Microsoft.AppCenter.Crashes.Crashes.TrackError(new ManualDebugCrashException("User generated debug log for developer (content gziped)"), null, GetLogs().ToArray());
    }

    /// <summary>
    /// Disposing the GZipStream before ToArray flushes the compressed data and the gzip trailer
    /// into the MemoryStream; reading earlier would give a truncated stream.
    /// </summary>
    public static byte[] Compress(byte[] bytes)
    {
        using var ms = new MemoryStream();
        using (var compressor = new GZipStream(ms, CompressionLevel.Optimal))
        {
            compressor.Write(bytes, 0, bytes.Length);
        }

        return ms.ToArray();
    }

    /// <summary>
    /// The layout manager's scroll state is kept in a field, not written to outState. It is taken
    /// only while the view bag exists and has not been destroyed.
    /// </summary>
    public override void OnSaveInstanceState(Bundle outState)
    {
        base.OnSaveInstanceState(outState);
        if (IsBagAvailable())
        {
            // Becomes None when there is no layout manager or it returns no state.
            _scrollState = MenuRecyclerView.GetLayoutManager()?.OnSaveInstanceState()?.ToMaybe() ?? new None<IParcelable>();
        }
    }

    /// <summary>
    /// Opens the login screen and clears the activity stack, so Back cannot return to the home
    /// screen.
    /// </summary>
    public void Eject()
    {
        this.StartActivityClearStackAndFinish(typeof(LoginViewActivity));
    }

    /// <summary>
    /// The unenroller returned by Enrol is stored so OnDestroy can unenrol once. OnInitialize
    /// starts only after every field is assigned, so presenter callbacks fired by initialization
    /// find the dependencies in place.
    /// </summary>
    public void Inject(IHomeViewPresenter presenter, IIconResolver iconResolver,
        ILogoSource<Bitmap> logoSource, IMenuDisclosureState disclosureStateContainer,
        ProgressOverlay progressOverlay, IHomeViewDisplayModeState homeViewDisplayModeContainer,
        IHomeViewStrings homeViewStrings, IColorMixer colorMixer)
    {
        _presenterUnenroller.Put(presenter.Enrol(this));
        _iconResolver = iconResolver;
        _homeViewStrings = homeViewStrings;
        _presenter = presenter;
        _logoSource = logoSource;
        _progressOverlay = progressOverlay;
        _menuDisclosureStateContainer = disclosureStateContainer;
        _homeViewDisplayModeContainer = homeViewDisplayModeContainer;
        _colorMixer = colorMixer;

        presenter.OnInitialize.Start();
    }

    /// <summary>
    /// Setting HasOptionsMenu makes the host call OnCreateOptionsMenu. The bag must be created
    /// before any view lookup, because GetView returns null without it.
    /// </summary>
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        HasOptionsMenu = true;

        View view = inflater.Inflate(Resource.Layout.main_home_view_phone, null);
        _bag = new ViewDisposalBag(view);
        var layoutManager = new LinearLayoutManager(Context);
        MenuRecyclerView.SetLayoutManager(layoutManager);
        _swipeRefreshLayout = GetView<SwipeRefreshLayout>(Resource.Id.menu_swipe_layout);
        _swipeRefreshLayout.SetOnRefreshListener(this);
        // The user must pull 400 pixels before OnRefresh fires.
        _swipeRefreshLayout.SetDistanceToTriggerSync(400);

        // Injection needs the view bag and swipe layout already in place.
        ViewInjector.Instance.Inject(this);

        return view;
    }

    /// <summary>
    /// Looked up again on every access, not cached.
    /// </summary>
    private RecyclerView MenuRecyclerView => this.RecyclerView(Resource.Id.menu_recyclerView);

    /// <summary>
    /// Disposing the bag makes IsBagAvailable false, so later saves skip the scroll state. The
    /// unenroller runs only if Inject stored one.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        _bag?.Dispose();
        _presenterUnenroller.Do(u => u.Unenrol());
    }

    public override void OnStart()
    {
        base.OnStart();
        // Observes offline-attention job status while the view is shown; OnStop stops it again.
        _presenter?.OnOfflineAttentionJobStatusChange.Start(true);
    }

    /// <summary>
    /// Stops the offline-attention observation that OnStart began, before the base stop runs.
    /// </summary>
    public override void OnStop()
    {
        _presenter?.OnOfflineAttentionJobStatusChange.Start(false);
        base.OnStop();
    }

    /// <summary>
    /// Must run before the options menu is created, since OnCreateOptionsMenu reads both values.
    /// </summary>
    public void Initialize(ColorCode bannerColor, HomeSearchProvider searchProvider)
    {
        _bannerColor = bannerColor;
        _searchProvider = searchProvider;
    }

    /// <summary>
    /// When no reload is running, captures the scroll position and asks the presenter to start
    /// under the load mask. During a reload, it shows the overlay and leaves a one-shot hide action
    /// that UpdateMenu runs when the new menu arrives.
    /// </summary>
    public override void OnResume()
    {
        base.OnResume();
        if (!_presenter.IsReloading())
        {
            _scrollState = MenuRecyclerView.GetLayoutManager()?.OnSaveInstanceState()?.ToMaybe() ?? new None<IParcelable>();
            _presenter.OnStarted.InLoadMask(_progressOverlay).Run(InitializationMode());
        }
        else
        {
            _extraReloadAction = Actually.Yes<Action>(_progressOverlay.Hide);
            _progressOverlay.Show();
        }
    }

    /// <summary>
    /// One-shot action run and cleared at the end of the next UpdateMenu.
    /// </summary>
    private IMaybe<Action> _extraReloadAction = Actually.No<Action>();

    private readonly SingleUse<Presenter.Unenroller> _presenterUnenroller = new();
    
    /// <summary>
    /// None means the list is not repositioned after the next rebuild.
    /// </summary>
    private IMaybe<IParcelable> _scrollState = Actually.No<IParcelable>();

    /// <summary>
    /// Builds a new adapter chain on every call: MenuCollectionAdapter, wrapped by
    /// OfflineBannerAdapter, wrapped by LogoAdapter. The swipe helper is created only on the first
    /// call and kept. Its callbacks read _menuCollectionAdapter when they run, so they always use
    /// the newest adapter.
    /// </summary>
    public void UpdateMenu(MenuCollection menuCollection, IMaybe<OfflineAttention> offlineAttention)
    {
        // Compares the previous mode with the stored one. For example, after switching from list
        // to grid this is false and the saved scroll state is not restored.
        var wasSameAsCurrent = _displayMode == _homeViewDisplayModeContainer.GetDisplayMode();
        _displayMode = _homeViewDisplayModeContainer.GetDisplayMode();
        // The same Receiver instance goes to both the adapter and the swipe controller.
        var receiver = _receiver;
        _menuCollectionAdapter = new MenuCollectionAdapter(menuCollection, _menuDisclosureStateContainer,
            this, this, _iconResolver, _colorMixer, _displayMode, receiver, _homeViewStrings);
        _currentOfflineBannerAdapter = new OfflineBannerAdapter(Activity, _menuCollectionAdapter, offlineAttention);
        _logoAdapter = new LogoAdapter(_currentOfflineBannerAdapter, _logoSource, _bannerColor);


        MenuRecyclerView.SetAdapter(_logoAdapter.ToRealAdapter());
        _itemTouchHelper.IfNone(() =>
        {
            var callBack = new HomeSwipeController(() => MenuRecyclerView, index =>
            {
                var buttons = new List<SwipeButton>();
                // Only items with a workflow get buttons. Any other item returns an empty list and
                // shows none.
                _menuCollectionAdapter.GetItem(index).Workflow.ToMaybe().IfSome(w =>
                {
                    buttons.Add(new SwipeButton(Context, _homeViewStrings.More, Color.ParseColor("#717171"),
                        Color.ParseColor("#848484"), Resource.Drawable.icon_arrow_down, () =>
                        {
                            _presenter.OnWorkflowContextualSelected.Start(w);
                        }));
                    // A paused workflow gets Restart and Quit besides More (three buttons); a
                    // running one gets only More.
                    if (w.IsPaused)
                    {
                        buttons.Add(new SwipeButton(Context, _homeViewStrings.Restart, Color.ParseColor("#127CAE"),
                            Color.ParseColor("#31708E"), Resource.Drawable.icon_play, () =>
                            {
                                _presenter.OnRestartWorkflow.InLoadMask(_progressOverlay).Run(w.Identity);
                            }));
                        buttons.Add(new SwipeButton(Context, _homeViewStrings.Quit, Color.ParseColor("#FF2512"),
                            Color.ParseColor("#D05146"), Resource.Drawable.icon_quit, () =>
                            {
                                // Captures the scroll position so the rebuilt list returns to the
                                // same place after the workflow stops.
                                _scrollState = Actually.IfNotNull(MenuRecyclerView?.GetLayoutManager()?.OnSaveInstanceState());
                                _presenter.OnStopWorkflow.InLoadMask(_progressOverlay).Run(w.Identity);
                            }));
                    }
                });
                return buttons;
            }, receiver);
            var helper = new ItemTouchHelper(callBack);
            helper.AttachToRecyclerView(MenuRecyclerView);
            _swipeController = callBack.ToSome();
            _itemTouchHelper = helper.ToSome();
        });
        
        _swipeController.IfSome(controller =>
        {
            // Refreshed on every call because the adapter is new. The index mappings convert
            // between adapter positions, which include the logo and banner rows, and positions
            // within the menu collection.
            controller.SetAdapterInfo(pos => _menuCollectionAdapter.IsItemSwipeable(pos),
                aPos => _menuCollectionAdapter.GetLocalIndex(aPos), lPos => _menuCollectionAdapter.GetActualIndex(lPos));
        });
        
        // ChangeDisplayMode installs a new layout manager, so the saved state is restored
        // afterwards, onto that new manager.
        ChangeDisplayMode(_displayMode);
        if (wasSameAsCurrent)
        {
            _scrollState.IfSome(state => MenuRecyclerView.GetLayoutManager()!.OnRestoreInstanceState(state));
        }

        _extraReloadAction.IfSome(action =>
        {
            action();
            _extraReloadAction = Actually.No<Action>();
        });
    }

    /// <summary>
    /// Both stay None until the first UpdateMenu, and are then reused for the fragment's lifetime.
    /// </summary>
    private IMaybe<ItemTouchHelper> _itemTouchHelper = Actually.No<ItemTouchHelper>();
    private IMaybe<HomeSwipeController> _swipeController = Actually.No<HomeSwipeController>();
    private readonly Receiver _receiver = new Receiver();

    /// <summary>
    /// Passes the execution id to ExecutionActivity as a Guid extra.
    /// </summary>
    public void TransitionToExecutionView(Guid executionId)
    {
        var intent = new Intent(Context, typeof(ExecutionActivity));
        intent.PutExtras(new BundleBuilder().WithGuid(HomeViewBundleKeys.ExecutionIdKey, executionId).Build());
        Activity.StartActivity(intent);
    }

    /// <summary>
    /// Saves the scroll position before starting the workflow, so the next rebuild restores it.
    /// </summary>
    public void WorkflowClicked(Workflow workflow)
    {
        _scrollState = Actually.IfNotNull(MenuRecyclerView?.GetLayoutManager()?.OnSaveInstanceState());
        _presenter.OnStartWorkflow.InLoadMask(_progressOverlay).Start(workflow.Identity);
    }

    public void InboxClicked(Inbox inbox)
    {
        _presenter.OnOpenInbox.InLoadMask(_progressOverlay).Run(inbox.Id);
    }

    public void TransitionToLoginView()
    {
    }

    /// <summary>
    /// Clears the saved scroll state so the reloaded list is not repositioned. The swipe spinner is
    /// turned off at once, and progress shows through the load-mask overlay.
    /// </summary>
    public void OnRefresh()
    {
        _scrollState = Actually.No<IParcelable>();
        _presenter.OnReload.InLoadMask(_progressOverlay).Run();
        _swipeRefreshLayout.Refreshing = false;
    }

    private SwipeRefreshLayout _swipeRefreshLayout;

    /// <summary>
    /// Returns null before OnCreateView has created the bag.
    /// </summary>
    public TView GetView<TView>(int id) where TView : View
    {
        return _bag?.GetView<TView>(id);
    }

    /// <summary>
    /// Passes the inbox id to InboxActivity as a Guid extra.
    /// </summary>
    public void TransitionToInboxView(Guid inboxId)
    {
        var intent = new Intent(Context, typeof(InboxActivity));
        intent.PutExtras(new BundleBuilder().WithGuid(HomeViewBundleKeys.InboxIdKey, inboxId).Build());
        Activity.StartActivity(intent);
    }

    public void TransitionToOfflineView()
    {
    }

    public void OfflineAreaClicked()
    {
        _presenter.OnOpenOfflineView.Start();
    }

    public void TransitionToPreferenceView()
    {
    }

    /// <summary>
    /// Shows the sheet in the parent fragment manager under a fixed tag.
    /// </summary>
    public void InitializeContextualMenu(IContextualMenuPresenter presenter)
    {
        var dialog = ContextualMenuDialogSheet.NewInstance(presenter, _iconResolver, _progressOverlay);
        dialog.Show(ParentFragmentManager, "home_contextual_view_dialog_fragment");
    }

    /// <summary>
    /// Grid mode uses two columns, and rows the logo adapter marks as full width span both. Any
    /// other mode gets a single-column linear list.
    /// </summary>
    private void ChangeDisplayMode(HomeViewDisplayMode displayMode)
    {
        _logoAdapter.SetDisplayMode(displayMode);
        if (displayMode == HomeViewDisplayMode.BasicGridView)
        {
            // gridview case
            var divider = 2;
            var layoutManager = new GridLayoutManager(Context, divider);
            layoutManager.SetSpanSizeLookup(new HomeViewSpanSizeLookup(_logoAdapter.IsFullWidth, divider));
            MenuRecyclerView.SetLayoutManager(layoutManager);
            return;
        }

        var linearLayoutManager = new LinearLayoutManager(Context);
        MenuRecyclerView.SetLayoutManager(linearLayoutManager);
    }

    private OfflineBannerAdapter _currentOfflineBannerAdapter;
    private LogoAdapter _logoAdapter;


    /// <summary>
    /// Does nothing before the first UpdateMenu has created the banner adapter.
    /// </summary>
    public void RaiseAttentionForOfflineData(IMaybe<OfflineAttention> attention)
    {
        _currentOfflineBannerAdapter?.SetAttention(attention);
    }

    private ColorCode _bannerColor;
    private IIconResolver _iconResolver;
    private ViewDisposalBag _bag;
    private ProgressOverlay _progressOverlay;
    private ILogoSource<Bitmap> _logoSource;
    private IHomeViewPresenter _presenter;
    private IMenuDisclosureState _menuDisclosureStateContainer;
    private IHomeViewDisplayModeState _homeViewDisplayModeContainer;
    private HomeViewDisplayMode _displayMode;
    private MenuCollectionAdapter _menuCollectionAdapter;
    private IHomeViewStrings _homeViewStrings;
    private IColorMixer _colorMixer;

    /// <summary>
    /// Builds the menu first, so ScrollToWorkflow, reached from the argument handling, finds a
    /// populated adapter.
    /// </summary>
    public void Started(MenuCollection menuCollection, IMaybe<OfflineAttention> offlineAttention)
    {
        UpdateMenu(menuCollection, offlineAttention);
        this.HandleTransitionedToView(this, _presenter);
    }

    /// <summary>
    /// The position found in the menu collection is converted to an adapter index, because the logo
    /// and banner rows come first. Nothing happens when the workflow is not in the list.
    /// </summary>
    public void ScrollToWorkflow(Guid workflowIdentity)
    {
        _menuCollectionAdapter.GetWorkflowPosition(workflowIdentity).IfSome(pos =>
        {
            MenuRecyclerView.GetLayoutManager().ScrollToPosition(_menuCollectionAdapter.GetActualIndex(pos));
        });
    }

    private bool IsBagAvailable()
    {
        return _bag != null && !_bag.IsDestroyed();
    }

    /// <summary>
    /// Shows the presenter's message as a short toast.
    /// </summary>
    public void NotifyPreferencesUpdated(string message)
    {
        Toast.MakeText(Context, message, ToastLength.Short)?.Show();
    }

    private HomeSearchProvider _searchProvider;

    public Resources FragmentResources => Resources;

    public ILoggedInView LoggedInActivity => Activity as ILoggedInView;
}

/// <summary>
/// Tells the grid layout how many columns each row occupies.
/// </summary>
class HomeViewSpanSizeLookup : GridLayoutManager.SpanSizeLookup
{
    private readonly Func<int, bool> _isFullWidth;
    private readonly int _columnSpan;

    public HomeViewSpanSizeLookup(
        Func<int, bool> isFullWidth,
        int columnSpan)
    {
        _isFullWidth = isFullWidth;
        _columnSpan = columnSpan;
    }

    /// <summary>
    /// With two columns, a full-width row returns 2 and any other row returns 1, so ordinary tiles
    /// sit two per row.
    /// </summary>
    public override int GetSpanSize(int position)
    {
        return _isFullWidth(position) ? _columnSpan : 1;
    }
}

public static class HomeViewStartedExtension
{
    /// <summary>
    /// Reads an optional inbox id and workflow id from the fragment arguments. An inbox id wins: it
    /// opens the inbox, and the workflow scroll is skipped. The arguments are then set to null, so
    /// a later Started call does not repeat the navigation.
    /// </summary>
    public static void HandleTransitionedToView(this FragmentBase baseView, IHomeViewFragment homeViewFragment,
        IHomeViewPresenter homeViewPresenter)
    {
        if (baseView.Arguments != null)
        {
            var inboxId = baseView.Arguments.TryGetGuid(HomeViewBundleKeys.InboxIdKey);
            var workflowId = baseView.Arguments.TryGetGuid(HomeViewBundleKeys.WorkflowIdKey);
            inboxId.IfSome(i => { homeViewPresenter.OnOpenInbox.Run(i); });
            // For example, with both ids present only the inbox opens; with only a workflow id,
            // the list scrolls to that workflow.
            workflowId.Where(_ => inboxId.IsNone()).Switch(
                homeViewFragment.ScrollToWorkflow,
                () => { });
            baseView.Arguments = null;
        }
    }
}
