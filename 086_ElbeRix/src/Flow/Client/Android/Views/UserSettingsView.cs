/*
 * Hosts the user settings screen. It installs a toolbar as the action bar, takes the bar title and
 * the Done menu item text from UserSettingsViewModel, and hands that view model to each
 * UserSettingsFragment as it attaches. Selecting any options item, Done included, closes the
 * activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Droid.Fragging;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.Core.ViewModels.Home;

namespace ElbeRix.Flow.Client.Android.Views
{
    /// <summary>
    /// Orientation and screen-size changes are handled without recreating the activity, so the
    /// attached fragment and its settings stay in place.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    [MvxViewFor(typeof(UserSettingsViewModel))]
    public class UserSettingsView : MvxFragmentActivity
    {
        public new UserSettingsViewModel ViewModel
        {
            get { return (UserSettingsViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.UserSettings_Layout);

            var toolBar = FindViewById<Toolbar>(Resource.Id.usersettings_toolbar);
            SetActionBar(toolBar);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.UserSettingsView, menu);
            return true;
        }

        /// <summary>
        /// The texts are read from the view model whenever the menu is prepared, not once in
        /// OnCreate.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            var doneItem = menu.FindItem(Resource.Id.menu_Done);
            doneItem.SetTitle(ViewModel.Translations.Done);

            ActionBar.Title = ViewModel.DeviceSettingsText;

            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Finish();

            return base.OnOptionsItemSelected(item);
        }

        public override void OnAttachFragment(global::Android.Support.V4.App.Fragment fragment)
        {
            base.OnAttachFragment(fragment);
            if (fragment is UserSettingsFragment x)
                x.InitSettings(ViewModel);
        }
    }
}
