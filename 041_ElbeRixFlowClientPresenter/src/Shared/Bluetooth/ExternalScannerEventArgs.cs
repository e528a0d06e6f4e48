/*
 * Event arguments carrying the info of an external scanner to event handlers.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public class ExternalScannerEventArgs : EventArgs
    {
        public ExternalScannerEventArgs(ScannerInfo scannerInfo)
        {
            ScannerInfo = scannerInfo;
        }

        public ScannerInfo ScannerInfo { get; }
    }
}
