/*
 * Hosts the logged-in home screen: a toolbar with a navigation drawer and a NavHostFragment whose
 * graph is the tablet or phone variant depending on the layout. OnCreate builds these views,
 * inflates the drawer menu and then calls ViewInjector. Inject enrols the activity with its
 * presenter, restores the checked drawer item and starts the presenter's initialization.
 * _currentView holds the id of the drawer item shown and survives recreation through the saved
 * state bundle. Drawer selections either navigate within the graph or hand off to the presenter,
 * an external app or the external scanner.
 */
namespace ElbeRix.Flow.Client.Android.NG.Home
{
    using global::Android.App;
    using global::Android.Content;
    using global::Android.OS;
    using global::Android.Views;
    using global::Android.Widget;
    using Google.Android.Material.Navigation;
    using ElbeRix.Flow.Client.Android.NG.Shared;
    using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
    using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
    using ElbeRix.Flow.Client.Android.NG.Shared.Util;
    using ElbeRix.Flow.Client.Presenter;
    using ElbeRix.Flow.Client.Presenter.DeepLink;
    using ElbeRix.Flow.Client.Presenter.Home;
    using ElbeRix.Flow.Client.Presenter.Scanner;
    using ElbeRix.Flow.Client.Presenter.Utilities;
    using ElbeRix.Flow.Client.Presenter.Values;
    using AndroidX.AppCompat.App;
    using AndroidX.Core.View;
    using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
    using DrawerLayout = AndroidX.DrawerLayout.Widget.DrawerLayout;
    using AndroidX.Navigation.Fragment;

    [Activity(Theme = "@style/AppTheme", Label = "", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    public class HomeNavControllerActivity : LoggedInActivity, IHomeNavControllerView, NavigationView.IOnNavigationItemSelectedListener
    {
        /// <summary>
        /// Keeps the handle returned by presenter.Enrol in Inject, so OnDestroy can unenrol this
        /// activity.
        /// </summary>
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
        private const string CurrentViewKey = "se.elberix.flow.ng.CurrentViewKey";
        /// <summary>
        /// Id of the drawer menu item currently shown; it decides the checked item and the toolbar
        /// title. It defaults to nav_home when there is no saved state or the saved state lacks the
        /// key.
        /// </summary>
        private int _currentView;

        private IHomeNavControllerPresenter _presenter;
        private ActionBarDrawerToggle _actionBarDrawerToggle;
        private IColorMixer _colorMixer;
        private IHomeNavControllerStrings _strings;
        private IExternalScanner _externalScanner;
        private PermissionHandler _permissionHandler;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _currentView = savedInstanceState != null ? savedInstanceState.GetInt(CurrentViewKey, Resource.Id.nav_home) : Resource.Id.nav_home;

            Window.SetStatusBarColor(SharedValues.StatusBarColor);
            SetContentView(Resource.Layout.home_nav_controller);
            // These using blocks dispose only the .NET wrappers returned by FindViewById. The
            // views stay in the layout and are looked up again wherever needed.
            using (Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar))
            {
                using (NavigationView navigationView = FindViewById<NavigationView>(Resource.Id.nav_view))
                {
                    using (DrawerLayout drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout))
                    {
                        toolbar.Elevation = 0;

                        SetSupportActionBar(toolbar);
                        _actionBarDrawerToggle = new ActionBarDrawerToggle(this, drawerLayout, toolbar, Resource.String.open_navigation_drawer, Resource.String.open_navigation_drawer);

                        navigationView.SetNavigationItemSelectedListener(this);
                        drawerLayout.SetDrawerListener(_actionBarDrawerToggle);

                        // SyncState sets the toolbar's drawer icon to match the drawer's current
                        // open or closed state.
                        _actionBarDrawerToggle.SyncState();

                        // Every drawer state change starts OnMenuOpen and reapplies the menu
                        // texts. The handler reads _presenter and _strings, so it relies on Inject
                        // having set them.
                        drawerLayout.DrawerStateChanged += Drawer_DrawerStateChanged;

                        using (NavHostFragment navHost = SupportFragmentManager.FindFragmentById(Resource.Id.nav_host_fragment) as NavHostFragment)
                        {
                            try
                            {
                                // A layout containing filter_layout selects the tablet graph, and
                                // the intent extras become the start destination's arguments. If
                                // SetGraph throws, the activity is started anew with a cleared
                                // back stack, and the rest of OnCreate still runs on this
                                // instance.
                                navHost?.NavController.SetGraph(FindViewById<ViewGroup>(Resource.Id.filter_layout) != null ? Resource.Navigation.nav_graph_tablet : Resource.Navigation.nav_graph, Intent?.Extras);
                            }
                            catch
                            {
                                this.StartActivityClearStackAndFinish(typeof(HomeNavControllerActivity));
                            }

                            // The menu must exist before Inject, which looks up items by id to
                            // translate them and to check the restored item.
                            navigationView.InflateMenu(Resource.Menu.activity_menu);

                            ViewInjector.Instance.Inject(this);

                            // Back presses go to OnDeviceBackPressed, which closes the drawer if
                            // it is open.
                            OnBackPressedDispatcher.AddCallback(this, new BackPressEventHandler(OnDeviceBackPressed));
                        }
                    }
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on every resume; the deep link check is skipped until Inject has set
            // _presenter.
            _presenter?.OnDeeplinkCheck.Start();
        }

        private void Drawer_DrawerStateChanged(object sender, DrawerLayout.DrawerStateChangedEventArgs e)
        {
            _presenter.OnMenuOpen.Start();

            using (NavigationView navigationView = FindViewById<NavigationView>(Resource.Id.nav_view))
            {
                if (navigationView != null)
                {
                    SetTranslationToItems(navigationView);
                }
            }
        }

        /// <summary>
        /// Depends on _externalScanner, which only Initialize sets.
        /// </summary>
        private void ChangeScannerMenuItemVisibility(NavigationView navigationView)
        {
            navigationView.Menu.FindItem(Resource.Id.nav_hand_scanner).SetVisible(_externalScanner.HasSettings);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutInt(CurrentViewKey, _currentView);
            base.OnSaveInstanceState(outState);
        }

        public bool OnNavigationItemSelected(IMenuItem menuItem)
        {
            // Selecting the item already shown does nothing and reports the item as not handled.
            if (_currentView == menuItem.ItemId)
            {
                return false;
            }

            using (DrawerLayout drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout))
            {
                using (NavHostFragment navHost = SupportFragmentManager.FindFragmentById(Resource.Id.nav_host_fragment) as NavHostFragment)
                {
                    // Home, offline, settings and server info navigate through NavController
                    // actions and fall through to the shared update below. Logout, help and hand
                    // scanner return early, so _currentView, the checked item and the title stay
                    // as they were.
                    if (menuItem.ItemId == Resource.Id.nav_home)
                    {
                        navHost?.NavController.Navigate(Resource.Id.actionRefreshHomeNav);
                    }
                    else if (menuItem.ItemId == Resource.Id.nav_offline)
                    {
                        navHost?.NavController.Navigate(Resource.Id.actionToOfflineWorkflows);
                    }
                    else if (menuItem.ItemId == Resource.Id.nav_settings)
                    {
                        navHost?.NavController.Navigate(Resource.Id.actionSettings);
                    }
                    else if (menuItem.ItemId == Resource.Id.nav_server_info)
                    {
                        navHost?.NavController.Navigate(Resource.Id.actionGetServerInfo);
                    }
                    else if (menuItem.ItemId == Resource.Id.nav_logout)
                    {
                        // The presenter drives logout through the dialog viewer; the drawer is not
                        // closed here.
                        _presenter.OnLogout.Start(new DialogViewer(this));
                        return true;
                    }
                    else if (menuItem.ItemId == Resource.Id.nav_help)
                    {
                        try
                        {
                            // Help opens url_help in an external app. If no app can handle the
                            // view intent, a toast is shown and the drawer stays open.
                            var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(Resources.GetString(Resource.String.url_help)));
                            StartActivity(intent);
                        }
                        catch (ActivityNotFoundException)
                        {
                            Toast.MakeText(this, "No browser found on device to open HELP url on", ToastLength.Long)?.Show();
                            return true;
                        }

                        drawerLayout.CloseDrawer(GravityCompat.Start);

                        return true;
                    }
                    else if (menuItem.ItemId == Resource.Id.nav_hand_scanner)
                    {
                        _externalScanner.EditSettings(this);
                        drawerLayout.CloseDrawer(GravityCompat.Start);

                        return true;
                    }
                    else
                    {
                        // Ids without a branch keep the current selection and report the item as
                        // not handled.
                        Toast.MakeText(this, "This navigation item has not been implemented.", ToastLength.Long)?.Show();
                        return false;
                    }

                    _currentView = menuItem.ItemId;

                    using (NavigationView navigationView = FindViewById<NavigationView>(Resource.Id.nav_view))
                    {
                        navigationView.SetCheckedItem(menuItem.ItemId);
                        drawerLayout.CloseDrawer(GravityCompat.Start);

                        using (Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar))
                        {
                            // Home shows an empty title; every other item shows its current menu
                            // title.
                            toolbar.Title = menuItem.ItemId == Resource.Id.nav_home ? string.Empty : menuItem.TitleFormatted.ToString();

                            return true;
                        }
                    }
                }
            }
        }

        private void OnDeviceBackPressed()
        {
            using (DrawerLayout drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout))
            {
                if (drawerLayout.IsDrawerOpen(GravityCompat.Start))
                {
                    drawerLayout.CloseDrawer(GravityCompat.Start);
                }
            }
        }

        /// <summary>
        /// Pairs each drawer item id with its text from _strings through MenuTranslator. It runs in
        /// Inject and again on every drawer state change.
        /// </summary>
        private void SetTranslationToItems(NavigationView navigationView)
        {
            new MenuTranslator(navigationView.Menu)
                .Translate(Resource.Id.nav_home, _strings.HomeText)
                .Translate(Resource.Id.nav_offline, _strings.OfflineText)
                .Translate(Resource.Id.nav_help, _strings.HelpText)
                .Translate(Resource.Id.nav_logout, _strings.LogOutText)
                .Translate(Resource.Id.nav_settings, _strings.SettingsText)
                .Translate(Resource.Id.nav_server_info, _strings.ServerInfoText)
                .Translate(Resource.Id.nav_hand_scanner, _strings.HandScannerText);
        }

        /// <summary>
        /// Enrols first and keeps the handle for OnDestroy, then stores the collaborators. It
        /// restores the drawer from _currentView by translating the items, setting the action bar
        /// title (empty for home) and checking the item. Only after that does it start
        /// OnInitialize. _currentView must be an id present in the inflated menu.
        /// </summary>
        public void Inject(
            IHomeNavControllerPresenter presenter,
            IColorMixer colorMixer,
            IHomeNavControllerStrings strings,
            PermissionHandler permissionHandler)
        {
            _presenterUnenroller.Put(presenter.Enrol(this));

            _strings = strings;
            _presenter = presenter;
            _colorMixer = colorMixer;
            _permissionHandler = permissionHandler;

            using (NavigationView navigationView = FindViewById<NavigationView>(Resource.Id.nav_view))
            {
                SetTranslationToItems(navigationView);

                IMenuItem item = navigationView.Menu.FindItem(_currentView);
                string title = item.TitleFormatted.ToString();
                SupportActionBar.Title = item.ItemId == Resource.Id.nav_home ? string.Empty : title;
                navigationView.SetCheckedItem(item.ItemId);

                presenter.OnInitialize.Start();
            }
        }

        /// <summary>
        /// Writes the user and server names into the first drawer header view and colours the
        /// toolbar with bannerColor. The drawer icon and title get the text colour the mixer
        /// derives from that banner colour, so this needs _colorMixer from Inject. It also stores
        /// externalScanner, which the hand scanner item needs; that item is shown only when
        /// HasSettings is true.
        /// </summary>
        public void Initialize(string userName, string serverName, bool hasOfflineWorkflows, ColorCode bannerColor, IExternalScanner externalScanner)
        {
            NavigationView navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            var header = navigationView.GetHeaderView(0);

            UpdateOfflineVisibility(hasOfflineWorkflows);

            using (TextView user = header.FindViewById<TextView>(Resource.Id.header_text_name))
            {
                user.Text = userName;

                using (TextView server = header.FindViewById<TextView>(Resource.Id.header_text_server))
                {
                    server.Text = serverName;

                    using (Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar))
                    {
                        toolbar.SetBackgroundColor(bannerColor.ToAndroidColor());

                        global::Android.Graphics.Color textColor = _colorMixer.CreateTextColor(bannerColor).ToAndroidColor();

                        _actionBarDrawerToggle.DrawerArrowDrawable.Color = textColor;
                        toolbar.SetTitleTextColor(textColor);

                        _externalScanner = externalScanner;
                        ChangeScannerMenuItemVisibility(navigationView);
                    }
                }
            }
        }

        public void UpdateOfflineVisibility(bool hasOfflineWorkflows)
        {
            NavigationView navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            IMenuItem offlineWorkflows = navigationView.Menu.FindItem(Resource.Id.nav_offline);
            offlineWorkflows.SetVisible(hasOfflineWorkflows);
        }

        /// <summary>
        /// Asks whether to start the deep-linked workflow. Yes runs OnStartDeepLinkExecution with
        /// the event behind ProgressOverlay's load mask; No does nothing.
        /// </summary>
        public void StartWorkflowFromDeepLinkQuestion(DeepLinkEvent deepLinkEvent)
        {
            new DialogViewer(this).ShowQuestionDialog(
                _strings.AwaitingExecution,
                _strings.StartWorkflowQuestion,
                true,
                _strings.Yes,
                _strings.No,
                () => _presenter.OnStartDeepLinkExecution.InLoadMask(ProgressOverlay).Run(deepLinkEvent),
                () => { },
                true);
        }

        /// <summary>
        /// Opens ExecutionActivity with jobId stored under HomeViewBundleKeys.ExecutionIdKey. This
        /// activity is not finished, so it stays below the new one.
        /// </summary>
        public void TransitionToExecutionView(System.Guid jobId)
        {
            Intent nextView = new Intent(this, typeof(Execution.ExecutionActivity));
            nextView.PutExtras(
                new BundleBuilder()
                    .WithGuid(HomeViewBundleKeys.ExecutionIdKey, jobId)
                    .Build());

            StartActivity(nextView);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unenrols with the handle kept from Inject, after the base teardown.
            _presenterUnenroller.Do(u => u.Unenrol());
        }

        public void Eject()
        {
            // Returns to LoginViewActivity through StartActivityClearStackAndFinish.
            this.StartActivityClearStackAndFinish(typeof(Login.LoginViewActivity));
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            // Permission results are forwarded to the handler from Inject, and dropped if it is
            // not set yet.
            _permissionHandler?.OnRequestResult(requestCode, permissions, grantResults);
        }
    }
}
