/*
 * View for the unconnected state that also receives external scanner input; it is initialized with
 * camera scanner and NFC availability, connection history, a scanner and an optional address, and
 * is updated with scanned addresses and busyness.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Unconnected
{
    public interface IUnconnectedView : IView, IExternalScannerReceiver
    {
        void Initialize(bool isCameraScannerAvailable, bool isNfcReaderAvailable,
            IReadOnlyList<HistoricalFlowServerConnection> history, IExternalScanner externalScanner, IMaybe<string> serverAddress);

        void AddressScanCompleted(string address);
        void UpdateBusyness(bool busy);
    }
}
