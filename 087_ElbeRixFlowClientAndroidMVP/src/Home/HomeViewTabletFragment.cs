/*
 * Shows the tablet home screen: tabbed pages of menus, a search field and refresh button in the
 * toolbar, a logo, and an offline banner, with a presenter driving what is shown. Inject enrols
 * the fragment with the presenter and starts initialization, and the presenter later calls
 * UpdateMenu or Started to rebuild the pager and tabs. The visible menu is saved in _pageState
 * before reloads, workflow starts and state saves, and UpdateMenu reapplies it after building a
 * new adapter. OnStart and OnStop switch the offline attention job on and off. LogoAdapter wraps
 * another grid adapter, adds a logo row at position 0 and shifts every inner position by one.
 */
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Navigation;
using ElbeRix.Flow.Client.Android.MVP.Execution;
using ElbeRix.Flow.Client.Android.MVP.Home.Inboxes;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    public class HomeViewTabletFragment
        : FragmentBase
            , IHomeViewFragment
            , IWorkflowClickListener
            , IInboxClickListener
            , IContextualMenuClickListener
    {
        private ProgressOverlay _progressOverlay;
        private ViewDisposalBag _bag;
        private IHomeViewPresenter _presenter;
        private ILogoSource<global::Android.Graphics.Bitmap> _logoSource;
        private IIconResolver _iconResolver;
        /// <summary>
        /// Holds the token returned by presenter enrolment so OnDestroy can undo that enrolment.
        /// </summary>
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();

        private TabletMenuPagerAdapter _adapter;
        /// <summary>
        /// Set by OnResume when the presenter is already reloading, and run by UpdateMenu to hide
        /// the overlay once the new menus arrive. It is never reset to empty, so every later
        /// UpdateMenu calls it again.
        /// </summary>
        private IMaybe<Action> _extraReloadAction = Actually.No<Action>();

        private IColorMixer _colorMixer;
        /// <summary>
        /// Set through Initialize and read by OnCreateOptionsMenu for the toolbar colours, so
        /// Initialize has to run before the options menu is created.
        /// </summary>
        private ColorCode _bannerColor;
        private HomeSearchProvider _searchProvider;
        /// <summary>
        /// Last known menu of the visible page. It is captured before actions that rebuild the
        /// pager and restored at the end of UpdateMenu.
        /// </summary>
        private IMaybe<MenuId> _pageState = Actually.No<MenuId>();

        /// <summary>
        /// These views are looked up through _bag on each access, so they can only be used after
        /// OnCreateView has created the bag.
        /// </summary>
        private ViewPager Pager => _bag.View<ViewPager>(Resource.Id.viewpager);
        private Google.Android.Material.Tabs.TabLayout Tabs => _bag.View<Google.Android.Material.Tabs.TabLayout>(Resource.Id.tabs);
        private ViewGroup OfflineAttention => _bag.View<ViewGroup>(Resource.Id.homeTabletAttentionBanner);
        private TextView OfflineAttentionText => _bag.View<TextView>(Resource.Id.offlineBannerAttentionText);
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflating with a null root returns the layout without attaching it, and the fragment
            // manager attaches the returned view.
            var view = inflater.Inflate(Resource.Layout.Fragment_Home_Tablet, null);
            _bag = new ViewDisposalBag(view);
            ViewInjector.Instance.Inject(this);
            OfflineAttention.SetOnClickListener(new ActionClickListener(OnClickedBanner));
            // Without this flag the framework does not call OnCreateOptionsMenu for this fragment.
            HasOptionsMenu = true;
            return view;
        }

        #region IHomeViewFragment Implementation

        private IHomeViewStrings _homeViewStrings;

        public void Inject(IHomeViewPresenter presenter,
                           IIconResolver iconResolver,
                           ILogoSource<global::Android.Graphics.Bitmap> logoSource,
                           IMenuDisclosureState _,
                           ProgressOverlay progressOverlay,
                           IHomeViewDisplayModeState __,
                           IHomeViewStrings homeViewStrings,
                           IColorMixer colorMixer)
        {
            // The fragment is enrolled before OnInitialize starts, so the presenter can already
            // call back into it while initializing.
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
            inflater.Inflate(Resource.Menu.TabletViewMenu, menu);
            // The refresh icon colour is derived from the banner colour. SrcIn keeps the icon's
            // shape but paints every visible pixel in that colour.
            var textColor = _colorMixer.CreateTextColor(_bannerColor).ToAndroidColor();

            // The icon is tinted through the activity toolbar's menu item, while the click
            // listener below goes through the menu passed in. The null-conditional steps skip
            // tinting if the item or its action view is missing.
            using var toolbar = Activity.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.baseHomeToolbar);
            using var refreshItem = toolbar.Menu.FindItem(Resource.Id.refreshItem);
            var viewGroup = (FrameLayout)refreshItem?.ActionView;
            using var refreshIcon = viewGroup?.FindViewById<ImageView>(Resource.Id.refresh_item_view);
            refreshIcon?.SetColorFilter(textColor, global::Android.Graphics.PorterDuff.Mode.SrcIn);

            ((FrameLayout)menu.FindItem(Resource.Id.refreshItem)?.ActionView)
                ?.SetOnClickListener(new ActionClickListener(() =>
                {
                    // The visible page is remembered before the reload, so UpdateMenu can return
                    // to the same menu afterwards.
                    _pageState = GetCurrentMenu();
                    _presenter.OnReload
                        .InLoadMask(_progressOverlay)
                        .Run();
                }));

            var searchField = (AndroidX.AppCompat.Widget.SearchView)menu?.FindItem(Resource.Id.homeSearchField)?.ActionView;
            var autoCompleteTextView = searchField?.FindViewById<AutoCompleteTextView>(Resource.Id.search_src_text);

            // This assumes the inflated menu contains homeSearchField and its search_src_text
            // view, because these calls are not null-guarded.
            autoCompleteTextView.SetDropDownBackgroundResource(Resource.Color.white);

            // The adapter draws suggestions from the provider given to Initialize. Picking a
            // result opens it through the presenter behind the load mask.
            var adapter = new HomeSearchAdapter(Context,
                                                HomeSearchAdapter.HomeSearchResultResourceId,
                                                _searchProvider,
                                                _homeViewStrings,
                                                _iconResolver,
                                                _colorMixer,
                                                homeResultItem => _presenter.OpenSearchResult(homeResultItem)
                                                   .InLoadMask(_progressOverlay)
                                                   .Start());

            autoCompleteTextView.Adapter = adapter;
            // An int.MaxValue maximum width lets the search view take the whole toolbar.
            // NoExtractUi keeps the keyboard from switching to a full-screen extract editor.
            searchField.MaxWidth = int.MaxValue;
            searchField.ImeOptions = (int)global::Android.Views.InputMethods.ImeFlags.NoExtractUi;
            searchField.SetSearchViewAppropriateColor(_bannerColor, _colorMixer);


            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // The page is only read while the views still exist. It is kept in a field and not
            // written to outState, so it lasts only as long as this fragment instance.
            if (IsBagAvailable()) _pageState = GetCurrentMenu();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _bag?.Dispose();
            // Unenrols the fragment from the presenter after the views are disposed, so the
            // presenter stops calling back into it.
            _presenterUnenroller.Do(u => u.Unenrol());
        }

        public override void OnStart()
        {
            base.OnStart();
            // The job that watches offline attention starts on every start, after the views exist.
            // OnStop stops it again.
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
            // A normal resume runs OnStarted. If a reload is already in flight, the overlay is
            // shown instead and only hidden after that reload calls UpdateMenu.
            if (!_presenter.IsReloading())
            {
                _presenter.OnStarted
                    .InLoadMask(_progressOverlay)
                    .Run(InitializationMode());
            }
            else
            {
                // Example: the user leaves during a refresh and comes back while it is still
                // running. The overlay appears now, and Hide runs when the reload reaches
                // UpdateMenu.
                _extraReloadAction = Actually.Yes<Action>(_progressOverlay.Hide);
                _progressOverlay.Show();
            }
        }

        public void Initialize(ColorCode bannerColor, HomeSearchProvider searchProvider)
        {
            _bannerColor = bannerColor;
            _searchProvider = searchProvider;
        }

        #endregion

        #region Helpers
        private void SetLogoToActionBar()
        {
            using (var actionBar = Activity.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.baseHomeToolbar))
            {
                // If the toolbar has not been laid out yet its width is 0. Measuring it first
                // gives the logo source a usable size.
                if (actionBar.MeasuredWidth == 0)
                    actionBar.Measure(actionBar.LayoutParameters.Width, actionBar.LayoutParameters.Height);

                var toolbar = (Activity as AndroidX.AppCompat.App.AppCompatActivity)?.SupportActionBar;
                // The logo bitmap is requested at the toolbar's measured width and height.
                var drawable = new global::Android.Graphics.Drawables.BitmapDrawable(Resources, _logoSource.Get(actionBar.MeasuredWidth, actionBar.MeasuredHeight));
                toolbar?.SetLogo(drawable);
                toolbar?.SetDisplayUseLogoEnabled(true);

                // Finds the image view the toolbar created for the logo by comparing drawable
                // references. That view then gets adjusted bounds, 4dp padding at top and bottom,
                // and an 8dp right margin.
                for (int i = 0; i < actionBar?.ChildCount; i++)
                {
                    var childView = actionBar.GetChildAt(i);
                    if (childView is AndroidX.AppCompat.Widget.AppCompatImageView imageView &&
                        imageView.Drawable == drawable)
                    {
                        imageView.SetAdjustViewBounds(true);
                        var margin = Context!.DpToPx(4);
                        imageView.SetPadding(0, margin, 0, margin);
                        ((ViewGroup.MarginLayoutParams)imageView.LayoutParameters).RightMargin = margin * 2;
                    }
                }
            }
        }

        public void UpdateMenu(MenuCollection menuCollection, IMaybe<Presenter.Home.Offline.OfflineAttention> offlineAttention)
        {
            // A new adapter is built on every update, so the old page index has no meaning any
            // more. The page is restored by menu identity at the end.
            _adapter = new TabletMenuPagerAdapter(this, menuCollection, _iconResolver, _homeViewStrings);

            Pager.Adapter = _adapter;
            Tabs.SetupWithViewPager(Pager);

            // Example: a collection with one menu hides the tab strip, and one with two or more
            // menus shows it.
            Tabs.Visibility = menuCollection.Menus.Count() > 1
                            ? ViewStates.Visible
                            : ViewStates.Gone;

            _extraReloadAction.IfSome(a => a());

            OfflineAttentionChange(offlineAttention);

            SetLogoToActionBar();

            // Jumps without animation to the page of the remembered menu. If that menu is gone,
            // PageOfMenu returns nothing and the pager keeps its default page.
            _pageState.IfSome(state => _adapter.PageOfMenu(state)
                                               .IfSome(page => Pager.SetCurrentItem(page, false)));
        }

        public void WorkflowClicked(Workflow workflow) 
        {
            // Remembers the page before the workflow starts, so returning to home can restore it.
            _pageState = GetCurrentMenu();

            _presenter.OnStartWorkflow
                .InLoadMask(_progressOverlay)
                .Start(workflow.Identity);
        }

        private IMaybe<MenuId> GetCurrentMenu()
        {
            // Returns nothing before the first UpdateMenu has built an adapter, or if the pager
            // view cannot be found.
            if (_adapter == null || Pager == null)
                return Actually.No<MenuId>();

            // A negative current item means there is no page to map to a menu.
            if (Pager.CurrentItem < 0)
                return Actually.No<MenuId>();

            return _adapter.MenuOfPage(Pager.CurrentItem);
        }

        public void TransitionToExecutionView(Guid executionId)
        {
            var intent = new Intent(Context, typeof(ExecutionActivity));
            // The execution id goes into the intent extras under the key that the execution screen
            // uses.
            intent.PutExtras(new BundleBuilder().WithGuid(HomeViewBundleKeys.ExecutionIdKey, executionId).Build());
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

        /// <summary>
        /// Shown as a dialog sheet on the parent fragment manager under a fixed tag.
        /// </summary>
        public void InitializeContextualMenu(IContextualMenuPresenter presenter) =>
            ContextualMenuDialogSheet.NewInstance(presenter, _colorMixer, _iconResolver, _progressOverlay)
                                     .Show(ParentFragmentManager, "home_contextual_view_dialog_fragment");

        public void TransitionToInboxView(Guid inboxId)
        {
            var fragment = new Inboxes.InboxDialogFragment
            {
                Arguments = new BundleBuilder()
                           .WithGuid(HomeViewBundleKeys.InboxIdKey, inboxId)
                           .Build()
            };

            // The inbox dialog uses the activity's fragment manager, not this fragment's parent
            // manager.
            fragment.Show(Activity.SupportFragmentManager, InboxDialogFragmentTag);
        }

        private const string InboxDialogFragmentTag = "InboxDialogTablet";

        private void OnClickedBanner()
        {

            using (var navView = Activity.FindViewById<NavigationView>(Resource.Id.nav_view)) 
            {
                // A tap on the offline banner triggers the navigation drawer's offline item as if
                // the user had chosen it.
                navView?.Menu.PerformIdentifierAction(Resource.Id.menu_item_offline, 0);
            }
        }

        public void RaiseAttentionForOfflineData(IMaybe<Presenter.Home.Offline.OfflineAttention> offlineAttention) => OfflineAttentionChange(offlineAttention);

        /// <summary>
        /// Same rebuild as UpdateMenu, followed by the shared transition handling of
        /// IHomeViewFragment.
        /// </summary>
        public void Started(MenuCollection menuCollection, IMaybe<Presenter.Home.Offline.OfflineAttention> offlineAttention)
        {
            UpdateMenu(menuCollection, offlineAttention);

            (this as IHomeViewFragment).HandleTransitionedToView(this, _presenter);
        }

        public void ScrollToWorkflow(Guid workflowIdentity)
        {
            // Needs _adapter from an earlier UpdateMenu. An unknown workflow leaves the page
            // unchanged.
            _adapter.PageOfWorkflow(workflowIdentity)
                    .IfSome(p => Pager.SetCurrentItem(p, false));
        }

        public void InboxClicked(Inbox inbox) => _presenter.OnOpenInbox.Run((Guid)inbox.Id);

        private void OfflineAttentionChange(IMaybe<Presenter.Home.Offline.OfflineAttention> offlineAttention)
        {
            // The banner may be missing from the inflated layout, in which case attention changes
            // are ignored.
            if (OfflineAttention == null) return;

            // With attention present, the message is set and the banner shown. With none, the
            // banner is hidden and its old text stays.
            offlineAttention.IfSome(attention => OfflineAttentionText.Text = attention.AttentionMessage);
            OfflineAttention.Visibility = ((IMaybe<Presenter.Home.Offline.OfflineAttention>)offlineAttention).IsSome() ? ViewStates.Visible : ViewStates.Gone;
        }

        public void OnContextualMenuClicked(Workflow workflow) => _presenter.OnWorkflowContextualSelected.Start(workflow);

        public global::Android.Content.Res.Resources FragmentResources => Resources;
        public ILoggedInView LoggedInActivity => Activity as ILoggedInView;

        public TView View<TView>(int id) where TView : View => _bag.View<TView>(id);
        /// <summary>
        /// True only between OnCreateView and disposal of the bag.
        /// </summary>
        private bool IsBagAvailable() => _bag != null && !_bag.IsDestroyed();

        public void NotifyPreferencesUpdated(string message)
        {
            var toast = global::Android.Widget.Toast.MakeText(Context, message, ToastLength.Short);
            toast?.Show();
        }

        #endregion
    }

    /// <summary>
    /// Prepends one full-width logo row in the banner colour to another grid adapter. Every
    /// positional call subtracts one before it is passed on to the inner adapter.
    /// </summary>
    internal class LogoAdapter : GridLayoutRecyclerViewAdapter
    {
        private readonly GridLayoutRecyclerViewAdapter _inner;
        private readonly ILogoSource<global::Android.Graphics.Bitmap> _logoSource;
        private readonly ColorCode _bannerColor;

        public LogoAdapter(GridLayoutRecyclerViewAdapter inner, ILogoSource<global::Android.Graphics.Bitmap> logoSource, ColorCode bannerColor)
        {
            _inner = inner;
            _logoSource = logoSource;
            _bannerColor = bannerColor;
            // Inner change notifications go through a RangeShiftedNotifyee with offset 1 toward
            // this adapter, the same one-row shift that the positional methods below apply.
            _inner.SetNotifyee(new RangeShiftedNotifyee(1, this));
        }

        /// <summary>
        /// Example: an inner adapter with 5 items gives 6 rows here, and the logo is at position 0.
        /// </summary>
        public override int ItemCount => 1 + _inner.ItemCount;

        public override void Bind(RecyclerView.ViewHolder viewHolder, int position)
        {
            if (position > 0)
            {
                _inner.Bind(viewHolder, position - 1);
            }
            else
            {
                var holder = (DisposalBagRecyclerViewHolder)viewHolder;
                var logoView = holder.View<ImageView>(Resource.Id.logo);
                // A width of 0 means the view is not laid out yet. Post defers the bitmap request
                // until after layout, when the real size is known.
                if (logoView.Width == 0)
                    logoView.Post(() => logoView.SetImageBitmap(_logoSource.Get(logoView.Width, logoView.Height)));
                else
                    logoView.SetImageBitmap(_logoSource.Get(logoView.Width, logoView.Height));

                holder.ItemView.SetBackgroundColor(_bannerColor.ToAndroidColor());
            }
        }

        public override RecyclerView.ViewHolder Create(View itemView, int resourceId)
        {
            // Only the logo layout gets a plain disposal-bag holder, and every other layout is
            // created by the inner adapter.
            return resourceId == Resource.Layout.Item_Home_LogoContainer
                 ? new DisposalBagRecyclerViewHolder(itemView)
                 : _inner.Create(itemView, resourceId);
        }

        /// <summary>
        /// The logo row always spans the full width, and other rows follow the inner adapter at the
        /// shifted position.
        /// </summary>
        public override bool IsFullWidth(int position) => position == 0 || _inner.IsFullWidth(position - 1);

        public override int ResourceIdForPosition(int position) => position == 0
                                                                 ? Resource.Layout.Item_Home_LogoContainer
                                                                 : _inner.ResourceIdForPosition(position - 1);

        public override void SetDisplayMode(HomeViewDisplayMode displayMode) => _inner.SetDisplayMode(displayMode);
    }
}
