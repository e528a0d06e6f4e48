/*
 * Scanner with no settings of its own that only records whether it is enabled. The lifecycle
 * handler registered by its base sets the flag, and callers read it through IsEnabled.
 */
using Android.App;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.NG.Scanner;

internal class BluetoothDcsZebraScanner : AndroidAbstractExternalScanner
{
    /// <summary>
    /// Volatile so that IsEnabled on any thread sees the latest value written by EnableScanner or
    /// DisableScanner.
    /// </summary>
    private volatile bool _enabled;

    public BluetoothDcsZebraScanner(IUIThreadRunner runner, Application application) : base(runner, application)
    {
    }

    public override bool HasSettings => false;

    public bool IsEnabled()
    {
        return _enabled;
    }

    public override void EnableScanner()
    {
        _enabled = true;
    }

    public override void DisableScanner()
    {
        _enabled = false;
    }
    public override ScannerSettingsUpdateResult SetSettings(ScannerPreferences preferences)
    {
        return ScannerSettingsUpdateResult.NothingToUpdate;
    }

    public override void ReloadProfile()
    {
    }

    public override void EditSettings(object context)
    {
    }
}
