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

    private static readonly List<Exception> crashes = new();
    private static readonly List<(Exception Error, Microsoft.AppCenter.Crashes.ErrorAttachmentLog[])> tracked = Microsoft.AppCenter.Crashes.Crashes.Tracked;

    /// <summary>What went wrong since the launch: on the main looper, or caught by the app and sent to its crash service.</summary>
    public static List<Exception> Crashes { get { lock (crashes) lock (tracked) return crashes.Concat(tracked.Select(t => t.Error)).ToList(); } }

    static App() => Looper.UnhandledException += e => { lock (crashes) crashes.Add(e); };

    public static void Launch()
    {
        lock (crashes) crashes.Clear();
        lock (tracked) tracked.Clear();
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
                    "; crashes: " + string.Join("\n", Crashes) + "\nlog: " + string.Join("\n", global::Android.Util.Log.Lines.TakeLast(15)) + "\nscreen: " + Looper.Run(Screen));
            Thread.Sleep(20);
        }
    }

    /// <summary>The top activity's views, one a line, for a failure's message.</summary>
    public static string Screen() => Platform.Top?.ContentView == null ? "" : string.Join("\n", Tree(Platform.Top.ContentView).Select(v =>
        new string(' ', Depth(v)) + v.GetType().Name + " " + (v.Id > 0 ? v.Id.ToString() : "") + (v is global::Android.Widget.TextView t ? " '" + t.Text + "'" : "")));

    private static int Depth(View v) { var d = 0; for (var p = v.Parent; p != null; p = p.Parent) d++; return d; }

    /// <summary>Every view under the root, depth first.</summary>
    public static IEnumerable<View> Tree(View root)
    {
        yield return root;
        if (root is ViewGroup group)
            for (var i = 0; i < group.ChildCount; i++)
                foreach (var v in Tree(group.GetChildAt(i))) yield return v;
    }

    /// <summary>The text view showing the text, in the activity's window.</summary>
    public static global::Android.Widget.TextView Text(Activity activity, string text) =>
        Tree(activity.ContentView).OfType<global::Android.Widget.TextView>().FirstOrDefault(t => t.Text == text);

    public static T View<T>(Activity activity, int id) where T : View => Looper.Run(() => activity.FindViewById<T>(id));
}
