/*
 * Event data holding the text of one scanned barcode.
 */
using System;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    public class BarcodeScannedEventArgs : EventArgs
    {
        public string Data { get; set; }
    }
}
