/*
 * Android activity for a logged-in session that shows the inbox layout with the shared status bar
 * color and adds no behavior of its own.
 */
using Android.App;
using Android.OS;
using Android.Views;
using ElbeRix.Droid.CalendarControl;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;

namespace ElbeRix.Flow.Client.Android.NG.Home.Inboxes
{
    /// <summary>
    /// The window resizes for the soft keyboard and opens with it hidden.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class InboxActivity : LoggedInActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Window.SetStatusBarColor(SharedValues.StatusBarColor);
            SetContentView(Resource.Layout.inbox);
        }
    }
}
