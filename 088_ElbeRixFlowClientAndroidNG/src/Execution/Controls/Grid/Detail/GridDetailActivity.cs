/*
 * Hosts a grid row detail fragment inside an empty wrapper layout and slides it in on open. Both
 * the system back press and the toolbar Up action go to that fragment's Closing, which decides how
 * the screen ends.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using AndroidX.Activity;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Shared;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Detail;

[Activity(Label = "", Theme = "@style/AppTheme.Execution", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
public class GridDetailActivity : LoggedInActivity
{
    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // Android 14 (API 34) and later use OverrideActivityTransition; older versions use the
        // deprecated OverridePendingTransition, which is why the CA1422 warning is suppressed
        // there.
        if (OperatingSystem.IsAndroidVersionAtLeast(34))
        {
            OverrideActivityTransition(OverrideTransition.Open, Resource.Animation.slide_in, 0);
        }
        else
        {
#pragma warning disable CA1422
            OverridePendingTransition(Resource.Animation.slide_in,  Resource.Animation.pop_exit);
#pragma warning restore CA1422
        }

        Window!.SetStatusBarColor(SharedValues.StatusBarColor);

        SetContentView(Resource.Layout.EmptyWrapper);
        // Back presses are routed to HandleBackNavigation, so they follow the same path as Up.
        OnBackPressedDispatcher.AddCallback(this, new BackPressEventHandler(HandleBackNavigation));
    }

    public override bool OnSupportNavigateUp()
    {
        HandleBackNavigation();
        return true;
    }

    /// <summary>
    /// If no fragment sits in the wrapper container, nothing happens; the explicit cast throws if a
    /// fragment of another type is there.
    /// </summary>
    private void HandleBackNavigation()
    {
        ((GridDetailFragment?)SupportFragmentManager.FindFragmentById(Resource.Id.EmptyWrapperEmptyWrap))?.Closing();
    }
}
