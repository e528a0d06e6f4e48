/*
 * Wraps two scanners behind one interface. Settings, profile, receiver registration and scanned
 * values go only to the main scanner, while enable and disable go to both, main first. This lets a
 * secondary scanner follow the same on/off state without exposing its settings or receivers.
 */
using ElbeRix.Flow.Client.Presenter.Scanner;

namespace ElbeRix.Flow.Client.Android.NG.Scanner;

public class CompositeExternalScanner : IExternalScanner
{
    private readonly IExternalScanner _mainExternalScanner;
    /// <summary>
    /// Used only for enable and disable; its HasSettings and settings calls are never consulted
    /// here.
    /// </summary>
    private readonly IExternalScanner _secondaryExternalScanner;

    public CompositeExternalScanner(IExternalScanner mainExternalScanner, IExternalScanner secondaryExternalScanner)
    {
        _mainExternalScanner = mainExternalScanner;
        _secondaryExternalScanner = secondaryExternalScanner;
    }

    public bool HasSettings => _mainExternalScanner.HasSettings;

    public void ReloadProfile()
    {
        _mainExternalScanner.ReloadProfile();
    }

    public void EditSettings(object context)
    {
        _mainExternalScanner.EditSettings(context);
    }

    public ScannerSettingsUpdateResult SetSettings(ScannerPreferences settings)
    {
        return _mainExternalScanner.SetSettings(settings);
    }

    public void RegisterScannerReceiver(IExternalScannerReceiver receiver)
    {
        _mainExternalScanner.RegisterScannerReceiver(receiver);
    }

    public void UnregisterScannerReceiver(IExternalScannerReceiver receiver)
    {
        _mainExternalScanner.UnregisterScannerReceiver(receiver);
    }

    public void OnScanned(string value)
    {
        _mainExternalScanner.OnScanned(value);
    }

    /// <summary>
    /// No exception is caught, so if the main scanner throws, the secondary one is not enabled.
    /// </summary>
    public void EnableScanner()
    {
        _mainExternalScanner.EnableScanner();
        _secondaryExternalScanner.EnableScanner();
    }
    public void DisableScanner()
    {
        _mainExternalScanner.DisableScanner();
        _secondaryExternalScanner.DisableScanner();
    }
}
