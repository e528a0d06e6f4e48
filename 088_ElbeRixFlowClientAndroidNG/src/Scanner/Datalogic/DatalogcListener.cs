/*
 * Forwards the text of each decoded Datalogic barcode from the decoder's read callback to the
 * owning DatalogicScanner's OnScanned handler.
 */
using Com.Datalogic.Decode;

namespace ElbeRix.Flow.Client.Android.NG.Scanner.Datalogic;

internal class DatalogcListener : Java.Lang.Object, IReadListener
{
    private readonly DatalogicScanner _scanner;

    public DatalogcListener(DatalogicScanner scanner)
    {
        _scanner = scanner;
    }
        
    public void OnRead(IDecodeResult p0)
    {
        _scanner.OnScanned(p0.Text);
    }
}
