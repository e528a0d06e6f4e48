/*
 * Base for Android external scanners: on construction it hooks the scanner into the application's
 * activity lifecycle callbacks.
 */
#nullable enable
using Android.App;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.NG.Scanner;

internal abstract class AndroidAbstractExternalScanner : AbstractExternalScanner
{
    protected AndroidAbstractExternalScanner(IUIThreadRunner runner, Application application) : base(runner)
    {
        // The handler enables this scanner while any activity is resumed.
        var handler = new ScannerAppLifecycleHandler(this);
        application.RegisterActivityLifecycleCallbacks(handler);
    }
}
