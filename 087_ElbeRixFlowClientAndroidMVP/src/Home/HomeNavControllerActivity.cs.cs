/*
 * Hosts the logged-in home screen: a toolbar and a navigation drawer whose items switch fragments
 * in a navigation host, log out, open help in a browser or open scanner settings. OnCreate builds
 * the toolbar, the drawer toggle and the navigation graph, then asks ViewInjector to call Inject.
 * Inject enrols the activity with the presenter, translates the menu, restores the title and
 * checked item, and starts initialization. The presenter answers through the
 * IHomeNavControllerView methods: it fills the drawer header, colours the toolbar, toggles the
 * offline item, asks about deep-link workflows and opens the execution screen. The id of the
 * selected drawer item is kept in _currentView and saved across recreation.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Dialog;
using AndroidX.AppCompat.App;
using AndroidX.Core.View;
using Google.Android.Material.Navigation;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Navigation.Fragment;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using AndroidX.Fragment.App;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using Android.Views;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using AndroidX.AppCompat.Widget;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    /// <summary>
    /// StateHidden keeps the keyboard closed when the screen opens, and AdjustResize shrinks the
    /// window when the keyboard appears.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    public class HomeNavControllerActivity : LoggedInActivity, IHomeNavControllerView, NavigationView.IOnNavigationItemSelectedListener
    {
        /// <summary>
        /// Set by Inject and null until then, which OnResume allows for.
        /// </summary>
        private IHomeNavControllerPresenter _presenter;
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();

        private ActionBarDrawerToggle _actionBarDrawerToggle;

        /// <summary>
        /// Bundle key under which the selected menu item id survives recreation of the activity.
        /// </summary>
        private const string CurrentViewKey = "se.elberix.flow.ng.CurrentViewKey";

        /// <summary>
        /// Id of the checked drawer item. It defaults to the home item, and
        /// OnNavigationItemSelected compares against it to ignore a repeated tap on the current
        /// destination.
        /// </summary>
        private int _currentView;

        private IColorMixer _colorMixer;

        private IHomeNavControllerStrings _strings;

        private IExternalScanner _externalScanner;

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Example: after a rotation while settings is shown, the saved settings id comes back.
            // A fresh start, or a bundle without the key, yields the home item.
            _currentView = savedInstanceState != null ? savedInstanceState.GetInt(CurrentViewKey, Resource.Id.menu_item_home) : Resource.Id.menu_item_home;
            
            Window.SetStatusBarColor(SharedValues.StatusBarColor);

            SetContentView(Resource.Layout.HomeNavController_Activity);

            // Disposing here releases only the managed wrappers; the views stay in the layout and
            // the toggle keeps its own references.
            using (var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.baseHomeToolbar))
            using (var navigationView = FindViewById<NavigationView>(Resource.Id.nav_view))
            using (var drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout))
            {
                toolbar.Elevation = 0;
                SetSupportActionBar(toolbar);

                // Both description arguments use the same string resource, so opening and closing
                // are announced the same way.
                _actionBarDrawerToggle = new ActionBarDrawerToggle(
                    this,
                    drawerLayout,
                    toolbar,
                    Resource.String.nav_app_bar_open_drawer_description,
                    Resource.String.nav_app_bar_open_drawer_description);

                navigationView.SetNavigationItemSelectedListener(this);

                // The toggle follows drawer slides to animate the toolbar icon, and SyncState
                // aligns that icon with the drawer's current state.
                drawerLayout.SetDrawerListener(_actionBarDrawerToggle);
                _actionBarDrawerToggle.SyncState();

                // On every drawer state change the presenter is notified and the menu translations
                // are applied again.
                drawerLayout.DrawerStateChanged += Drawer_DrawerStateChanged;

                using (var navHostFragment = SupportFragmentManager.FindFragmentById(Resource.Id.nav_host_fragment) as NavHostFragment)
                {
                    // The phone container view exists only in the phone layout, so its absence
                    // selects the tablet graph. The launching intent's extras become the graph's
                    // start arguments.
                    navHostFragment?.NavController.SetGraph(FindViewById<ViewGroup>(Resource.Id.phone_home_nav_controller_view) == null
                        ? Resource.Navigation.tablet_navigation
                        : Resource.Navigation.phone_navigation,
                        Intent?.Extras);

                    // The menu is inflated before injection because Inject looks up _currentView
                    // in it and translates its items.
                    navigationView.InflateMenu(Resource.Menu.NavigationItems);

                    // Runs last, once the menu and the support action bar exist, since Inject uses
                    // both.
                    ViewInjector.Instance.Inject(this);
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // On every resume, including returns from other screens, the presenter is asked to
            // check for a pending deep link.
            _presenter?.OnDeeplinkCheck.Start();
        }

        private void Drawer_DrawerStateChanged(object sender, DrawerLayout.DrawerStateChangedEventArgs e)
        {
            _presenter.OnMenuOpen.Start();

            using (var navigationView = FindViewById<NavigationView>(Resource.Id.nav_view))
            {
                if (navigationView != null)
                    SetTranslationToItems(navigationView);
            }
        }

        /// <summary>
        /// Called from Initialize after _externalScanner is set. The scanner-settings item is
        /// visible only when the scanner has settings.
        /// </summary>
        private void ChangeScannerMenuItemVisibility(NavigationView navigationView) =>
            navigationView.Menu.FindItem(Resource.Id.menu_item_scannersettings).SetVisible(_externalScanner.HasSettings);

        protected override void OnSaveInstanceState(global::Android.OS.Bundle outState)
        {
            outState.PutInt(CurrentViewKey, _currentView);
            base.OnSaveInstanceState(outState);
        }

        public bool OnNavigationItemSelected(IMenuItem menuItem)
        {
            // A tap on the current destination does nothing and returns false.
            if (_currentView == menuItem.ItemId)
                return false;

            using (var drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout))
            using (var navHostFragment =
                SupportFragmentManager.FindFragmentById(Resource.Id.nav_host_fragment) as NavHostFragment)
            {
                // The four navigation destinations fall through to the shared bookkeeping after
                // this chain. Logout, help and scanner settings return early, so _currentView, the
                // checked item and the title keep pointing at the previous destination.
                if (menuItem.ItemId == Resource.Id.menu_item_home)
                {
                    navHostFragment?.NavController.Navigate(Resource.Id.homeNavFragment);
                }
                else if (menuItem.ItemId == Resource.Id.menu_item_offline)
                {
                    navHostFragment?.NavController.Navigate(Resource.Id.offlineNavFragment);
                }
                else if (menuItem.ItemId == Resource.Id.menu_item_settings)
                {
                    navHostFragment?.NavController.Navigate(Resource.Id.settingsNavFragment);
                }
                else if (menuItem.ItemId == Resource.Id.menu_item_serverinfo)
                {
                    navHostFragment?.NavController.Navigate(Resource.Id.serverInfoNavFragment);
                }
                else if (menuItem.ItemId == Resource.Id.menu_item_logout)
                {
                    // Logout leaves the drawer open and the current view unchanged; the presenter
                    // drives any dialog through DialogViewer.
                    _presenter.OnLogout.Start(new DialogViewer(this));

                    return true;
                }
                else if (menuItem.ItemId == Resource.Id.menu_item_help)
                {
                    try
                    {
                        // Opens the help URL from resources in whatever app handles the view
                        // action. If no such app exists, a toast is shown and the drawer stays
                        // open.
                        var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(Resources?.GetString(Resource.String.help_url)));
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
                else if (menuItem.ItemId == Resource.Id.menu_item_scannersettings)
                {
                    _externalScanner.EditSettings(this);

                    drawerLayout.CloseDrawer(GravityCompat.Start);

                    return true;
                }
                else
                {
                    // Any other id returns false, so the item is not marked as selected.
                    Toast.MakeText(this, "This navigation item has not been implemented.", ToastLength.Long)?.Show();
                    return false;
                }

                // Reached only by the four navigation branches. Recording the id here is what
                // makes a repeated tap on the same item do nothing.
                _currentView = menuItem.ItemId;

                using (var navigationView = FindViewById<NavigationView>(Resource.Id.nav_view))
                {
                    navigationView.SetCheckedItem(menuItem.ItemId);

                    drawerLayout.CloseDrawer(GravityCompat.Start);

                    using (var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.baseHomeToolbar))
                    {
                        // Home shows an empty title, while other destinations show the menu item's
                        // translated title.
                        toolbar.Title = (menuItem.ItemId == Resource.Id.menu_item_home) ? 
                            string.Empty : 
                            menuItem.TitleFormatted.ToString();
                   
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Back only closes an open drawer. Base is not called, so the back key never finishes this
        /// activity.
        /// </summary>
        public override void OnBackPressed()
        {
            using (var drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout))
            {
                if (drawerLayout.IsDrawerOpen(GravityCompat.Start))
                    drawerLayout.CloseDrawer(GravityCompat.Start);
            }
        }

        /// <summary>
        /// Replaces each drawer item's title with the presenter-supplied string; it runs on
        /// injection and on every drawer state change.
        /// </summary>
        private void SetTranslationToItems(NavigationView navigationView) =>
            new MenuTranslator(navigationView.Menu)
                .Translate(Resource.Id.menu_item_home, _strings.HomeText)
                .Translate(Resource.Id.menu_item_offline, _strings.OfflineText)
                .Translate(Resource.Id.menu_item_help, _strings.HelpText)
                .Translate(Resource.Id.menu_item_logout, _strings.LogOutText)
                .Translate(Resource.Id.menu_item_settings, _strings.SettingsText)
                .Translate(Resource.Id.menu_item_serverinfo, _strings.ServerInfoText)
                .Translate(Resource.Id.menu_item_scannersettings, _strings.HandScannerText);

        public void Inject(IHomeNavControllerPresenter presenter, IColorMixer colorMixer, IHomeNavControllerStrings strings)
        {
            // Enrols before the fields are set and before initialization starts, so the presenter
            // can call back into this view.
            _presenterUnenroller.Put(presenter.Enrol(this));

            _strings = strings;
            _presenter = presenter;
            _colorMixer = colorMixer;

            using (var navigationView = FindViewById<NavigationView>(Resource.Id.nav_view))
            {
                SetTranslationToItems(navigationView);

                // Uses the restored _currentView, so the title and checked item match the
                // destination saved before recreation.
                var menuItem = navigationView.Menu.FindItem(_currentView);
                var title = menuItem.TitleFormatted.ToString();

                SupportActionBar.Title = (menuItem.ItemId == Resource.Id.menu_item_home)
                    ? string.Empty
                    : title;

                navigationView.SetCheckedItem(menuItem.ItemId);

                // Starts last, after the menu is translated and checked, so the presenter's
                // callbacks find the menu ready.
                presenter.OnInitialize.Start();
            }
        }

        /// <summary>
        /// Called by the presenter once user, server and colour data are known. It colours the
        /// toolbar with the banner colour and derives a contrasting text colour for the title and
        /// the drawer arrow.
        /// </summary>
        public void Initialize(string userName, string serverName, bool hasOfflineWorkflows, ColorCode bannerColor, IExternalScanner externalScanner)
        {
            var navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            var headerView = navigationView.GetHeaderView(0);

            UpdateOfflineVisibility(hasOfflineWorkflows);

            using (var header = headerView.FindViewById<TextView>(Resource.Id.userNameTextView))
            {
                header.Text = userName;

                using (var detail = headerView.FindViewById<TextView>(Resource.Id.serverNameTextView))
                {
                    detail.Text = serverName;

                    using (var appBarLayout = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.baseHomeToolbar))
                    {
                        appBarLayout.SetBackgroundColor(bannerColor.ToAndroidColor());

                        var textColor = _colorMixer.CreateTextColor(bannerColor).ToAndroidColor();
                        // The drawable and the title take the colour as a packed int, hence the
                        // casts.
                        _actionBarDrawerToggle.DrawerArrowDrawable.Color = (int) textColor;
                        appBarLayout.SetTitleTextColor((int) textColor);

                        // Must be stored before ChangeScannerMenuItemVisibility, which reads it.
                        _externalScanner = externalScanner;

                        ChangeScannerMenuItemVisibility(navigationView);
                    }
                }
            }
        }

        public void UpdateOfflineVisibility(bool hasOfflineWorkflows)
        {
            var navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            navigationView.Menu.FindItem(Resource.Id.menu_item_offline).SetVisible(hasOfflineWorkflows);
        }

        /// <summary>
        /// Only a yes runs the presenter's deep-link start with the event inside the progress
        /// overlay; no or cancel does nothing.
        /// </summary>
        public void StartWorkflowFromDeepLinkQuestion(DeepLinkEvent deepLinkEvent)
        {
            new DialogViewer(this)
                .ShowQuestionDialog(
                    title: _strings.AwaitingExecution,
                    message: _strings.StartWorkflowQuestion, 
                    true,
                    _strings.Yes,
                    _strings.No, 
                    yes: () => _presenter.OnStartDeepLinkExecution.InLoadMask(ProgressOverlay)
                        .Run(deepLinkEvent),
                    no: () => { }, 
                    cancellable: true);
        }

        public void TransitionToExecutionView(Guid jobId)
        {
            // The job id travels in the extras under the same execution id key that
            // NotificationViewActivity uses.
            var intent = new Intent(this, typeof(Execution.ExecutionActivity));
            intent.PutExtras(
                new BundleBuilder()
                    .WithGuid(HomeViewBundleKeys.ExecutionIdKey, jobId)
                    .Build());

            StartActivity(intent);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unenrols after the base teardown using the token stored by Inject.
            _presenterUnenroller.Do(u => u.Unenrol());
        }
    }
}
