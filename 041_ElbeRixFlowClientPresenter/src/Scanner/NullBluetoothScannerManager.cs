/*
 * Implements the external scanner service with no device behind it: it never raises its events,
 * returns an empty pairing barcode, reports no current scanner, and does nothing on initialize or
 * disconnect.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;

namespace ElbeRix.Flow.Client.Presenter.Scanner;

[PublicAPI]
public class NullBluetoothScannerManager : IExternalScannerService
{
    public event EventHandler? OnConnected;
    public event EventHandler? OnDisconnected;
    public event EventHandler<ExternalScannerEventArgs>? OnConnect;

    public void Initialize()
    {
    }

    public byte[] GetPairingBarcode() => [];

    public IMaybe<ScannerInfo> GetCurrentScanner() => Actually.No<ScannerInfo>();

    public void DisconnectScanner()
    {
    }
}
