/*
 * Runs the tablet home screen and serves as the view side of an IHomeViewPresenter. The fragment
 * shows a toolbar with refresh and search actions, a tabbed view pager of menus, and an
 * offline-attention banner. After the layout is inflated and injected, Inject enrols the fragment
 * with the presenter and starts initialization. Lifecycle callbacks then fire presenter commands,
 * and the presenter calls back into Started, UpdateMenu, the transition methods and the banner
 * methods. The visible menu is saved in _pageState before reloads, workflow starts and state
 * saves, and is restored after each adapter rebuild. LogoAdapter puts a branding row in front of
 * another grid adapter and shifts its positions by one.
 */
using AndroidX.AppCompat.Widget;
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.NG.Execution;
using ElbeRix.Flow.Client.Android.NG.Home.Inboxes;
using ElbeRix.Flow.Client.Android.NG.Login;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using Google.Android.Material.Navigation;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Presenter;
using ActionBar = AndroidX.AppCompat.App.ActionBar;

namespace ElbeRix.Flow.Client.Android.NG.Home
{
    public class HomeViewTabletFragment : FragmentBase, IHomeViewFragment, IWorkflowClickListener, Inboxes.IInboxClickListener, IContextualMenuClickListener
    
    {
        private ProgressOverlay _progressOverlay;
        private ViewDisposalBag _bag;
        private IHomeViewPresenter _presenter;
        private ILogoSource<Bitmap> _logoSource;
        private IIconResolver _iconResolver;
        private TabletMenuPagerAdapter _adapter;
        private IColorMixer _colorMixer;
        /// <summary>
        /// Holds the unenroll handle returned by presenter.Enrol so that OnDestroy can detach this
        /// fragment from the presenter.
        /// </summary>
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
        private HomeSearchProvider _searchProvider;
        /// <summary>
        /// OnResume sets this to hide the progress overlay when a reload is already running;
        /// UpdateMenu invokes it once the reloaded menus arrive.
        /// </summary>
        private IMaybe<Action> _extraReloadAction = Actually.No<Action>();
        /// <summary>
        /// The menu that was showing before the pager adapter was replaced; UpdateMenu uses it to
        /// switch back to the same tab.
        /// </summary>
        private IMaybe<MenuId> _pageState = Actually.No<MenuId>();
        private IHomeViewStrings _homeViewStrings;
        private const string InboxDialogFragmentTag = "InboxDialogTablet";

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // No parent is passed, so the inflated view is not attached here; the fragment
            // framework attaches the returned view.
            var view = inflater.Inflate(Resource.Layout.fragment_home_tablet, null);
            
            // The bag must exist before anything reads Pager, Tabs or OfflineAttention, because
            // those properties resolve their views through it.
            _bag = new ViewDisposalBag(view);

            ViewInjector.Instance.Inject(this);

            // OfflineAttention is null when the layout has no banner view, and in that case no
            // listener is attached.
            OfflineAttention?.SetOnClickListener(new ActionClickListener(OnClickedBanner));

            // Without this flag the framework never calls OnCreateOptionsMenu, and the refresh and
            // search actions would not appear.
            HasOptionsMenu = true;

            return view;
        }

        /// <summary>
        /// The parameters named _ and __ are accepted but not stored. All fields are assigned
        /// before OnInitialize starts, so presenter callbacks that arrive early find the helpers in
        /// place.
        /// </summary>
        public void Inject(IHomeViewPresenter presenter,
            IIconResolver iconResolver,
            ILogoSource<Bitmap> logoSource,
            IMenuDisclosureState _,
            ProgressOverlay progressOverlay,
            IHomeViewDisplayModeState __,
            IHomeViewStrings homeViewStrings,
            IColorMixer colorMixer)
        {
            _presenterUnenroller.Put(presenter.Enrol(this));
            _iconResolver = iconResolver;
            _presenter = presenter;
            _progressOverlay = progressOverlay;
            _logoSource = logoSource;
            _colorMixer = colorMixer;
            _homeViewStrings = homeViewStrings;

            presenter.OnInitialize.Start();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.fragment_menu_home, menu);

            // The text colour is mixed from the banner colour stored by Initialize, and it tints
            // the refresh icon so the icon contrasts with the toolbar.
            var textColor = _colorMixer.CreateTextColor(_bannerColor).ToAndroidColor();

            using var toolbar =
                Activity.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.home_tablet_top_toolbar);
            // The toolbar menu is used for tinting and the menu parameter for the click listener;
            // both are looked up by the same item id.
            using var refreshMenuItem = toolbar.Menu.FindItem(Resource.Id.menu_home_tablet_refresh);
            using var refreshIcon = refreshMenuItem?.ActionView?.FindViewById<ImageView>(Resource.Id.action_refresh);
            refreshIcon?.SetColorFilter(textColor, PorterDuff.Mode.SrcIn);
            menu.FindItem(Resource.Id.menu_home_tablet_refresh)?.ActionView?.SetOnClickListener(
                new ActionClickListener(() =>
                {
                    // Records the current tab before reloading so that UpdateMenu can return to it
                    // after the adapter is rebuilt.
                    _pageState = GetCurrentMenu();
                    _presenter.OnReload.InLoadMask(_progressOverlay).Run();
                }));

            var searchMenuItem = menu?.FindItem(Resource.Id.menu_home_tablet_search)?.ActionView as AndroidX.AppCompat.Widget.SearchView;
            // search_src_text is the SearchView's inner text field. Giving it a HomeSearchAdapter
            // makes suggestions come from the search provider, and picking one opens the result
            // through the presenter behind the load mask.
            var autoText = searchMenuItem?.FindViewById<AutoCompleteTextView>(Resource.Id.search_src_text);
            autoText.SetDropDownBackgroundResource(Resource.Drawable.search_dropdown_bg);
            autoText.Adapter = new HomeSearchAdapter(Context,
                HomeSearchAdapter.HomeSearchResultResourceId,
                _searchProvider,
                _homeViewStrings,
                _iconResolver,
                _colorMixer,
                homeResultItem => _presenter.OpenSearchResult(homeResultItem).InLoadMask(_progressOverlay).Start());
            // Lifting the width cap lets the expanded search field fill the toolbar instead of
            // stopping at the default maximum.
            searchMenuItem.MaxWidth = int.MaxValue;
            // NoExtractUi keeps the keyboard from switching to a full-screen edit box, which
            // otherwise happens in landscape.
            searchMenuItem.ImeOptions = (int)global::Android.Views.InputMethods.ImeFlags.NoExtractUi;
            searchMenuItem.SetSearchViewAppropriateColor(_bannerColor, _colorMixer);
            
            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Called when the session ends; it starts the login activity with the back stack cleared
        /// and finishes this one.
        /// </summary>
        public void Eject()
        {
            this.StartActivityClearStackAndFinish(typeof(LoginViewActivity));
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // The current menu is read from the pager only while the bag exists and is not
            // destroyed, because the pager comes from the bag.
            if (IsBagAvailable())
                _pageState = GetCurrentMenu();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _bag?.Dispose();
            // Unenrolment runs only if Inject stored a handle, so a fragment that was never
            // injected skips this step.
            _presenterUnenroller.Do(u => u.Unenrol());
        }

        public override void OnStart()
        {
            base.OnStart();
            // OnStart passes true and OnStop passes false, so the offline-attention job status is
            // tracked only while the fragment is visible.
            _presenter?.OnOfflineAttentionJobStatusChange.Start(true);
        }

        public override void OnStop()
        {
            (Activity as AndroidX.AppCompat.App.AppCompatActivity)?.SupportActionBar.SetDisplayUseLogoEnabled(false);
            _presenter?.OnOfflineAttentionJobStatusChange.Start(false);
            base.OnStop();
        }

        public override void OnResume()
        {
            base.OnResume();

            // If no reload is running, startup runs behind the load mask. Otherwise the overlay is
            // shown now, and hiding it is deferred to UpdateMenu through _extraReloadAction.
            if (!_presenter.IsReloading())
                _presenter.OnStarted.InLoadMask(_progressOverlay).Run(InitializationMode());
            else
            {
                _extraReloadAction = Actually.Yes<Action>(_progressOverlay.Hide);
                
                _progressOverlay.Show();
            }
        }

        /// <summary>
        /// Stores the banner colour and search provider that OnCreateOptionsMenu and
        /// SetLogoToActionBar's callers read.
        /// </summary>
        public void Initialize(ColorCode bannerColor, HomeSearchProvider searchProvider)
        {
            _bannerColor = bannerColor;
            _searchProvider = searchProvider;
        }

        private ColorCode _bannerColor;

        /// <summary>
        /// Each of these properties returns null when the bag is missing.
        /// </summary>
        private ViewPager Pager => _bag?.GetView<ViewPager>(Resource.Id.view_refreshable_home_tablet);
        private TabLayout Tabs => _bag?.GetView<TabLayout>(Resource.Id.home_tablet_tabs);
        private ViewGroup OfflineAttention => _bag?.GetView<ViewGroup>(Resource.Id.action_attention_offline);
        private TextView OfflineAttentionText => _bag?.GetView<TextView>(Resource.Id.action_attention_offline_text);
        
        /// <summary>
        /// Asks the logo source for a bitmap sized to the toolbar and sets it as the action-bar
        /// logo. It then finds the toolbar's image view that shows that exact drawable and gives it
        /// vertical padding and a right margin.
        /// </summary>
        private void SetLogoToActionBar()
        {
            using var toolbar = Activity.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.home_tablet_top_toolbar);
            
            // Before the first layout the measured width is 0, and measuring here ensures the logo
            // source gets the toolbar's real size.
            if (toolbar.MeasuredWidth == 0)
                toolbar.Measure(toolbar.LayoutParameters.Width, toolbar.LayoutParameters.Height);

            var actionBar = (Activity as AndroidX.AppCompat.App.AppCompatActivity)?.SupportActionBar;

            var bitmapDrawable = new BitmapDrawable(Resources, _logoSource.Get(toolbar.MeasuredWidth, toolbar.MeasuredHeight));
            
            actionBar?.SetLogo(bitmapDrawable);
            actionBar?.SetDisplayUseLogoEnabled(true);

            // When toolbar is null the comparison with null is false, so the loop body never runs.
            for (var i = 0; i < toolbar?.ChildCount; i++)
            {
                if (toolbar.GetChildAt(i) is AndroidX.AppCompat.Widget.AppCompatImageView imageView && imageView.Drawable == bitmapDrawable)
                {
                    imageView.SetAdjustViewBounds(true);
                    // The padding is 4 dp converted to pixels. For example, at a density of 2 this
                    // gives 8 px of padding above and below and a 16 px right margin.
                    var padding = Context.DpToPx(4f);
                    imageView.SetPadding(0, padding, 0, padding);
                    ((ViewGroup.MarginLayoutParams)imageView.LayoutParameters).RightMargin = padding * 2;
                }
            }
        }

        /// <summary>
        /// A fresh pager adapter is built on each call, so the restored page must be looked up on
        /// the new adapter by menu id rather than by old index.
        /// </summary>
        public void UpdateMenu(MenuCollection menuCollection, IMaybe<OfflineAttention> offlineAttention)
        {
            _adapter = new TabletMenuPagerAdapter(this, menuCollection, _iconResolver, _homeViewStrings);

            Pager.Adapter = _adapter;
            Tabs.SetupWithViewPager(Pager);
            // The tabs are hidden when there is only one menu. With a count of 1 they are Gone;
            // with 2 or more they are Visible.
            Tabs.Visibility = menuCollection.Menus.Count() > 1 ? ViewStates.Visible : ViewStates.Gone;

            // Runs the deferred overlay hide set by OnResume during an ongoing reload.
            _extraReloadAction.IfSome(a => a());

            OfflineAttentionChange(offlineAttention);

            SetLogoToActionBar();

            // The pager jumps without animation, and only when a saved menu exists and the new
            // adapter still has a page for it.
            _pageState.IfSome(state => _adapter.PageOfMenu(state).IfSome(page => Pager.SetCurrentItem(page, false)));
        }

        public void WorkflowClicked(Workflow workflow)
        {
            // Saves the current tab so the home view can reopen on it when the workflow's
            // presenter work leads back here.
            _pageState = GetCurrentMenu();
            _presenter.OnStartWorkflow.InLoadMask(_progressOverlay).Start(workflow.Identity);
        }

        private IMaybe<MenuId> GetCurrentMenu()
        {
            // Returns nothing while the adapter or pager is missing, or while the pager reports a
            // negative index.
            if (_adapter is null || Pager is null || Pager.CurrentItem < 0)
                return Actually.No<MenuId>();

            return _adapter.MenuOfPage(Pager.CurrentItem);
        }

        public void TransitionToExecutionView(Guid executionId)
        {
            var intent = new Intent(Context, typeof(ExecutionActivity));
            // The execution id travels in the intent extras under ExecutionIdKey, where
            // ExecutionActivity can read it.
            intent.PutExtras(new BundleBuilder()
                .WithGuid(HomeViewBundleKeys.ExecutionIdKey, executionId)
                .Build());
            Activity.StartActivity(intent);
        }

        public void TransitionToLoginView()
        {
        }

        public void TransitionToOfflineView()
        {
        }

        public void TransitionToPreferenceView()
        {
        }

        public void InitializeContextualMenu(IContextualMenuPresenter presenter)
        {
            // The contextual sheet is shown through the parent fragment manager with a fixed tag.
            ContextualMenuDialogSheet.NewInstance(presenter, _iconResolver, _progressOverlay).Show(ParentFragmentManager, "home_contextual_view_dialog_fragment");
        }

        public void TransitionToInboxView(Guid inboxId)
        {
            new InboxDialogFragment
            {
                // The inbox id is passed through the dialog's arguments bundle under InboxIdKey.
                Arguments = new BundleBuilder()
                    .WithGuid(HomeViewBundleKeys.InboxIdKey, inboxId)
                    .Build()
            }.Show(Activity.SupportFragmentManager, InboxDialogFragmentTag);
        }

        private void OnClickedBanner()
        {
            using var navigationView = Activity.FindViewById<NavigationView>(Resource.Id.nav_view);
            // If the activity has no navigation drawer, tapping the banner does nothing.
            if(navigationView is null) return;
            // The banner tap is routed by triggering the drawer's fragment_container_home item,
            // the same as choosing it from the drawer.
            navigationView.Menu.PerformIdentifierAction(Resource.Id.fragment_container_home, MenuPerformFlags.None);
        }

        public void RaiseAttentionForOfflineData(IMaybe<OfflineAttention> offlineAttention)
        {
            OfflineAttentionChange(offlineAttention);
        }

        public void Started(MenuCollection menuCollection, IMaybe<OfflineAttention> offlineAttention)
        {
            UpdateMenu(menuCollection, offlineAttention);
            // The menus are built before HandleTransitionedToView runs, so any follow-up it starts
            // can rely on the pager adapter.
            this.HandleTransitionedToView(this, _presenter);
        }

        public void ScrollToWorkflow(Guid workflowIdentity)
        {
            // Does nothing when no adapter exists yet or when no page holds the given workflow.
            _adapter?.PageOfWorkflow(workflowIdentity).IfSome(p => Pager.SetCurrentItem(p, false));
        }

        public void InboxClicked(Inbox inbox)
        {
            _presenter.OnOpenInbox.Run(inbox.Id);
        }

        private void OfflineAttentionChange(IMaybe<OfflineAttention> offlineAttention)
        {
            // Without workflows, the UI isn't ever constructed entirely
            if (OfflineAttention is null)
                return;
            
            // The message text changes only when an attention is present. When it is absent, the
            // banner is only hidden and keeps its last text.
            offlineAttention.IfSome(attention => OfflineAttentionText.Text = attention.AttentionMessage);
            OfflineAttention.Visibility = offlineAttention.IsSome() ? ViewStates.Visible : ViewStates.Gone;
        }

        public void OnContextualMenuClicked(Workflow workflow)
        {
            _presenter.OnWorkflowContextualSelected.Start(workflow);
        }

        public global::Android.Content.Res.Resources FragmentResources => Resources;

        /// <summary>
        /// This is null when the hosting activity does not implement ILoggedInView.
        /// </summary>
        public ILoggedInView LoggedInActivity => Activity as ILoggedInView;

        public TView GetView<TView>(int id) where TView : View
        {
            return _bag?.GetView<TView>(id);
        }

        private bool IsBagAvailable()
        {
            return _bag is not null && !_bag.IsDestroyed();
        }
        
        public void NotifyPreferencesUpdated(string message)
        {
            Toast.MakeText(Context, message, ToastLength.Short)?.Show();
        }
    }

    /// <summary>
    /// Puts a branding row at position 0 ahead of an inner adapter and forwards every other
    /// position to the inner adapter, shifted down by one.
    /// </summary>
    internal class LogoAdapter : GridLayoutRecyclerViewAdapter
    {
        private readonly GridLayoutRecyclerViewAdapter _inner;
        private readonly ILogoSource<Bitmap> _logoSource;
        private readonly ColorCode _bannerColor;

        public LogoAdapter(GridLayoutRecyclerViewAdapter inner, ILogoSource<Bitmap> logoSource, ColorCode bannerColor)
        {
            _inner = inner;
            _logoSource = logoSource;
            _bannerColor = bannerColor;

            // The inner adapter's change notifications are routed through a notifyee offset by 1,
            // matching the single branding row in front.
            _inner.SetNotifyee(new RangeShiftedNotifyee(1, this));
        }

        /// <summary>
        /// For example, an inner adapter with 5 items gives 6 here.
        /// </summary>
        public override int ItemCount => 1 + _inner.ItemCount;

        public override void Bind(RecyclerView.ViewHolder viewHolder, int position)
        {
            // Positions after the branding row map to inner positions, so position 3 binds inner
            // item 2.
            if (position > 0)
            {
                _inner.Bind(viewHolder, position - 1);
                return;
            }

            var holder = (DisposalBagRecyclerViewHolder) viewHolder;

            var logoView = holder.GetView<ImageView>(Resource.Id.logo);
            // A width of 0 means the view has not been laid out yet, so loading the bitmap is
            // posted until after layout, when a real size is known.
            if (logoView.Width == 0)
            {
                logoView.Post(() => logoView.SetImageBitmap(_logoSource.Get(logoView.Width, logoView.Height)));
            }
            else
            {
                logoView.SetImageBitmap(_logoSource.Get(logoView.Width, logoView.Height));
            }
            holder.ItemView.SetBackgroundColor(_bannerColor.ToAndroidColor());
        }

        public override RecyclerView.ViewHolder Create(View itemView, int resourceId)
        {
            // Only the branding layout gets a plain holder here; every other layout is created by
            // the inner adapter.
            if (resourceId == Resource.Layout.view_menu_adapter_branding)
                return new DisposalBagRecyclerViewHolder(itemView);
            return _inner.Create(itemView, resourceId);
        }

        public override bool IsFullWidth(int position)
        {
            // The branding row always spans the full grid width, and other rows follow the inner
            // adapter's rule at the shifted position.
            return position == 0 || _inner.IsFullWidth(position - 1);
        }

        public override int ResourceIdForPosition(int position)
        {
            if (position == 0)
                return Resource.Layout.view_menu_adapter_branding;
            return _inner.ResourceIdForPosition(position - 1);
        }

        /// <summary>
        /// The display mode is passed only to the inner adapter; the branding row does not change
        /// with it.
        /// </summary>
        public override void SetDisplayMode(HomeViewDisplayMode displayMode)
        {
            _inner.SetDisplayMode(displayMode);
        }
    }

    /// <summary>
    /// An exception type that carries only a message.
    /// </summary>
    public class ManualDebugCrashException : Exception
    {
        public ManualDebugCrashException(string message) : base(message)
        {
        }
    }
}
