/*
 * Turns an external scanner on when the first activity resumes and off when the last resumed
 * activity pauses. Resumed activities are tracked by hash code, and all other lifecycle events are
 * ignored.
 */
using Android.App;
using Android.OS;
using Java.Lang;
using ElbeRix.Flow.Client.Presenter.Scanner;

namespace ElbeRix.Flow.Client.Android.NG.Scanner;

internal class ScannerAppLifecycleHandler : Java.Lang.Object, Application.IActivityLifecycleCallbacks
{
    private readonly IExternalScanner _scanner;

    private readonly HashSet<int> _activities = new();

    public ScannerAppLifecycleHandler(IExternalScanner scanner)
    {
        _scanner = scanner;
    }

    public void OnActivityResumed(Activity activity)
    {
        // This is checked before the add, so enable fires only when the count goes from zero
        // resumed activities to one.
        if (!_activities.Any())
        {
            _scanner.EnableScanner();
        }

        _activities.Add(activity.GetHashCode());
    }

    public void OnActivityPaused(Activity activity)
    {
        // Entries are matched by hash code, so two activities with equal hash codes count as one
        // entry.
        _activities.RemoveWhere(x => x == activity.GetHashCode());
        if (!_activities.Any())
        {
            _scanner.DisableScanner();
        }
    }

    public void OnActivityStopped(Activity activity)
    {}

    public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
    {}

    public void OnActivityDestroyed(Activity activity)
    {}

    public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
    {}

    public void OnActivityStarted(Activity activity)
    {}
}
