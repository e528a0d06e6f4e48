/*
 * Passes the data of each successful Honeywell barcode read to IntermecScanner.OnScanned; failure
 * events are received and ignored.
 */
using Com.Honeywell.Aidc;

namespace ElbeRix.Flow.Client.Android.NG.Scanner.Intermec;

internal class IntermecBarcodeListener : Java.Lang.Object, BarcodeReader.IBarcodeListener
{
    private readonly IntermecScanner _scanner;

    public IntermecBarcodeListener(IntermecScanner scanner)
    {
        _scanner = scanner;
    }
    
    public void OnBarcodeEvent(BarcodeReadEvent p0)
    {
        _scanner.OnScanned(p0.BarcodeData);
    }

    public void OnFailureEvent(BarcodeFailureEvent p0)
    {
    }
}
