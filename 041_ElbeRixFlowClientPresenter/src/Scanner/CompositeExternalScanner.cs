/*
 * Presents several scanners as one. Settings, receiver registration and OnScanned all go to the
 * primary scanner, while enable and disable reach the primary first and then each secondary in
 * order. Each secondary gets a receiver at construction that forwards its scans into the primary's
 * OnScanned, so its scans enter the same path as scans passed to the primary directly.
 */
using System.Collections.Immutable;

namespace ElbeRix.Flow.Client.Presenter.Scanner;

public class CompositeExternalScanner : IExternalScanner
{
    private readonly IExternalScanner                                             _primaryExternalScanner;
    private readonly IReadOnlyList<SecondaryScannerRegistration> _secondaryScannerRegistrations;

    public CompositeExternalScanner
    (
        IExternalScanner                  primaryExternalScanner,
        params IExternalScanner[]         secondaryExternalScanners
    )
    {
        _primaryExternalScanner      = primaryExternalScanner;
        // Building each registration registers its forwarding receiver on that secondary right
        // away, so forwarding is in place before EnableScanner is ever called.
        _secondaryScannerRegistrations = [..secondaryExternalScanners.Select(scanner => new SecondaryScannerRegistration(scanner, _primaryExternalScanner))];
    }

    /// <summary>
    /// Settings belong to the primary alone; secondaries are never configured through this class.
    /// </summary>
    public bool HasSettings => _primaryExternalScanner.HasSettings;

    public void EditSettings(object context) => _primaryExternalScanner.EditSettings(context);
    public ScannerSettingsUpdateResult SetSettings(ScannerPreferences settings) => _primaryExternalScanner.SetSettings(settings);

    public void RegisterScannerReceiver(IExternalScannerReceiver receiver) => _primaryExternalScanner.RegisterScannerReceiver(receiver); 
    public void UnregisterScannerReceiver(IExternalScannerReceiver receiver) => _primaryExternalScanner.UnregisterScannerReceiver(receiver); 
    public void OnScanned(string value) => _primaryExternalScanner.OnScanned(value);

    public void EnableScanner()
    {
        _primaryExternalScanner.EnableScanner();

        foreach (SecondaryScannerRegistration registration in _secondaryScannerRegistrations)
            registration.Scanner.EnableScanner();
    }

    public void DisableScanner()
    {
        _primaryExternalScanner.DisableScanner();

        foreach (var registration in _secondaryScannerRegistrations)
            registration.Scanner.DisableScanner();
    }

    /// <summary>
    /// Keeps a secondary scanner together with the receiver registered on it, holding a reference
    /// to the receiver for the registration's lifetime.
    /// </summary>
    sealed class SecondaryScannerRegistration
    {
        public SecondaryScannerRegistration(IExternalScanner scanner, IExternalScanner primaryExternalScanner)
        {
            Scanner = scanner;
            Receiver = new SecondaryScannerReceiver(primaryExternalScanner);
            Scanner.RegisterScannerReceiver(Receiver);
        }

        public   IExternalScanner         Scanner  { get; }
        IExternalScannerReceiver Receiver { get; }
    }

    sealed class SecondaryScannerReceiver : IExternalScannerReceiver
    {
        private readonly IExternalScanner _primaryExternalScanner;
        public SecondaryScannerReceiver(IExternalScanner primaryExternalScanner)
        {
            _primaryExternalScanner = primaryExternalScanner;
        }

        public ScannerToken ReceiverToken { get; set; }
        /// <summary>
        /// Reports every scan as handled once it is passed to the primary, whatever the primary
        /// does with it.
        /// </summary>
        public ScanReceiverResult OnScanReceived(string value)
        {
            _primaryExternalScanner.OnScanned(value);
            return ScanReceiverResult.Handled;
        }
    }
}
