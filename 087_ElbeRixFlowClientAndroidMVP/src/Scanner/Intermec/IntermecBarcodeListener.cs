/*
 * Forwards each decoded barcode from the Honeywell reader to the owning scanner's OnScanned as its
 * raw data string. Read failures are ignored.
 */
using Com.Honeywell.Aidc;
using Java.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Scanner.Intermec
{
    class IntermecBarcodeListener : Java.Lang.Object, BarcodeReader.IBarcodeListener
    {
        private readonly IntermecScanner _scanner;

        public IntermecBarcodeListener(IntermecScanner scanner)
        {
            _scanner = scanner;
        }

        public void OnBarcodeEvent(BarcodeReadEvent p0) => _scanner.OnScanned(p0.BarcodeData);

        public void OnFailureEvent(BarcodeFailureEvent p0)
        {
            
        }
    }
}
