using Android.App;
using Android.OS;
using Android.Views;
using ElbeRix.Flow.Client.Android.NG;

namespace Android.Tests;

/// <summary>
/// The Android app (088) started on the platform stand-in the way the launcher starts it: its
/// application class, then the activity marked MainLauncher, with the main looper run in between.
/// </summary>
public static class App
{
    public const string Package = "se.elberix.flow.ng.android";

    public static void Launch()
    {
        Platform.Start<FlowBootApp>(Package);
        Platform.Launch();
        Platform.Idle();
    }

    /// <summary>Runs the main looper until the condition holds (the app's work runs partly off it).</summary>
    public static void Until(Func<bool> condition, int seconds = 20)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (!Looper.Run(condition))
        {
            if (DateTime.UtcNow > until) throw new TimeoutException("The app did not get there.");
            Thread.Sleep(20);
        }
    }

    public static T View<T>(Activity activity, int id) where T : View => Looper.Run(() => activity.FindViewById<T>(id));
}
