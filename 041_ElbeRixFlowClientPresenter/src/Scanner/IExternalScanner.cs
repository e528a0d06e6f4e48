using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Scanner
{
    /// <summary>
    /// Receivers registered here get the scanned values.
    /// </summary>
    public interface IExternalScanner
    {
        bool HasSettings { get; }

        void RegisterScannerReceiver(IExternalScannerReceiver receiver);
        void UnregisterScannerReceiver(IExternalScannerReceiver receiver);
        /// <summary>
        /// The context is a platform object and is passed through untyped.
        /// </summary>
        void EditSettings(object context);
        /// <summary>
        /// Reports NothingToUpdate when the settings already match.
        /// </summary>
        ScannerSettingsUpdateResult SetSettings(ScannerPreferences preferences);
        void OnScanned(string value);
        void EnableScanner();
        void DisableScanner();

        /// <summary>
        /// Reads the scanner's settings profile again; scanners without a profile do nothing.
        /// </summary>
        void ReloadProfile() { }
    }
}
