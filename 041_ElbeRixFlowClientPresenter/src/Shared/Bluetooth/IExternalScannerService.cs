/*
 * External scanner connection service with three events, pairing barcode bytes, the current
 * scanner as an IMaybe and a disconnect call.
 */
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public interface IExternalScannerService
    {
        event EventHandler OnConnected;
        event EventHandler OnDisconnected;
        /// <summary>
        /// Unlike OnConnected and OnDisconnected, OnConnect carries ExternalScannerEventArgs.
        /// </summary>
        event EventHandler<ExternalScannerEventArgs> OnConnect;

        void Initialize();
        byte[] GetPairingBarcode();
        IMaybe<ScannerInfo> GetCurrentScanner();
        void DisconnectScanner();
    }
}
