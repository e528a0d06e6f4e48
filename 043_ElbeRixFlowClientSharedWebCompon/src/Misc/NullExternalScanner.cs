/*
 * Scanner implementation that does nothing. HasSettings is false, SetSettings reports
 * UnsupportedPlatform and every other method returns without effect, so callers can use the
 * interface where no scanner exists.
 */
using ElbeRix.Flow.Client.Presenter.Scanner;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    internal class NullExternalScanner : IExternalScanner
    {
        public bool HasSettings => false;

        public void DisableScanner()
        {
        }

        public void EditSettings(object context)
        {
        }

        public void EnableScanner()
        {
        }

        public void OnScanned(string value)
        {
        }

        /// <summary>
        /// The receiver is not stored, so OnScanned reaches no one.
        /// </summary>
        public void RegisterScannerReceiver(IExternalScannerReceiver receiver)
        {
        }

        public void ReloadProfile()
        {
        }

        public ScannerSettingsUpdateResult SetSettings(ScannerPreferences preferences)
        {
            return ScannerSettingsUpdateResult.UnsupportedPlatform;
        }

        public void UnregisterScannerReceiver(IExternalScannerReceiver receiver)
        {
        }
    }
}
