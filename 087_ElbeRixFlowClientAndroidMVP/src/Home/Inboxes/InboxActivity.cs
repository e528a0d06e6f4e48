/*
 * Hosts the inbox page as a logged-in activity whose soft keyboard starts hidden and resizes the
 * window; creation colors the status bar and inflates the inbox layout.
 */
using AndroidX.AppCompat.App;

using Android.App;
using Android.OS;
using Android.Views;
using ElbeRix.Flow.Client.Android.MVP.Shared;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Inboxes
{
    [Activity(
        Label = "",
        Theme = "@style/AppTheme",
        WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden
        )]
    public class InboxActivity : LoggedInActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Android requires the base call before the window and content are touched.
            base.OnCreate(savedInstanceState);

            Window.SetStatusBarColor(SharedValues.StatusBarColor);
            SetContentView(Resource.Layout.Page_Inbox);
        }
    }
}
