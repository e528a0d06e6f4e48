/*
 * Connects the Datalogic BarcodeManager to the app's external scanner base class. Scans travel
 * from the decoder through DatalogcListener into OnScanned, but only while that listener is
 * registered. EnableScanner adds the listener, with one retry if the add fails, and DisableScanner
 * removes it. Profiles and settings have no effect on this device, so HasSettings is false and the
 * settings methods do nothing.
 */
using Android.App;
using Android.OS;
using Com.Datalogic.Decode;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.NG.Scanner.Datalogic;

internal class DatalogicScanner : AndroidAbstractExternalScanner
{
    private readonly IExceptionCaughtLogger _exceptionCaughtLogger;
    private readonly BarcodeManager _decoder;
    private readonly DatalogcListener _listener;

    public DatalogicScanner(IUIThreadRunner runner, Application application, IExceptionCaughtLogger exceptionCaughtLogger) 
        : base (runner, application)
    {
        _exceptionCaughtLogger = exceptionCaughtLogger;
        _decoder = new ();
        _listener = new (this);
    }

    public override bool HasSettings => false;

    public override void ReloadProfile()
    {
        // DataLogic doesn't require profiles to be reloaded
        Fun.Nop();
    }

    public override void EditSettings(object context)
    {
        // DataLogic doesn't provide an API to access the scanner settings so we don't do anything
        Fun.Nop();
    }

    public override ScannerSettingsUpdateResult SetSettings(ScannerPreferences preferences)
    {
        // DataLogic doesn't provide an API to access the scanner settings so we don't do anything
        return ScannerSettingsUpdateResult.NothingToUpdate;
    }

    public override void EnableScanner() => EnableScanner(retry: true);

    private void EnableScanner(bool retry)
    {
        try
        {
            _decoder?.AddReadListener(_listener);
        }
        catch (Exception exception)
        {
            // Decode and dead-object failures are not logged, and any other exception is logged;
            // either way the add is tried again.
            if(exception is not (DecodeException or DeadObjectException))
                _exceptionCaughtLogger.Caught(exception);
            
            // The retry passes false, so there are at most two attempts and a second failure is
            // dropped silently.
            if (retry)
                EnableScanner(retry: false);
        }
    }

    public override void DisableScanner()
    {
        try
        {
            _decoder?.RemoveReadListener(_listener);
        }
        catch (Exception exception)
        {
            _exceptionCaughtLogger.Caught(exception);
        }
    }

    /// <summary>
    /// Releases the decoder created in the constructor.
    /// </summary>
    public void Dispose()
    {
        _decoder?.Dispose();
    }
}
