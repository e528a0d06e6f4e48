/*
 * Receives scanned values and reports Handled or NotHandled; its token is settable from outside.
 */
namespace ElbeRix.Flow.Client.Presenter.Scanner
{
    public interface IExternalScannerReceiver
    {
        ScannerToken ReceiverToken { get; set; }
        ScanReceiverResult OnScanReceived(string value);
    }
}
