/*
 * Feeds key characters, each possibly yielding a scanned value; resettable.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Scanning;

public interface IWedgeScannerListener
{
    void Reset();
    IMaybe<ScannedValue> ReceiveKeyEvent(char c);
}
