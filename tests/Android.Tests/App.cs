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

    /// <summary>What went wrong on the main looper since the launch.</summary>
    public static readonly List<Exception> Crashes = new();

    static App() => Looper.UnhandledException += e => { lock (Crashes) Crashes.Add(e); };

    public static void Launch()
    {
        lock (Crashes) Crashes.Clear();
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
            if (DateTime.UtcNow > until)
                throw new TimeoutException("The app did not get there. On top: " + Looper.Run(() => Platform.Top?.GetType().Name) +
                    "; dialogs: " + string.Join(" | ", Looper.Run(() => Platform.Dialogs.OfType<AlertDialog>().Select(d => d.Title + ": " + d.Message).ToList())) +
                    "; crashes: " + string.Join("\n", Crashes) + "\nlog: " + string.Join("\n", global::Android.Util.Log.Lines.TakeLast(15)));
            Thread.Sleep(20);
        }
    }

    public static T View<T>(Activity activity, int id) where T : View => Looper.Run(() => activity.FindViewById<T>(id));
}
