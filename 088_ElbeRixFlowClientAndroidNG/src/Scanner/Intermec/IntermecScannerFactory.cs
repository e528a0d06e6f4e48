/*
 * Receives the AIDC manager's creation callback and wires the result into IntermecManager. It
 * creates the reader, applies the stored profile, claims the reader and attaches a new barcode
 * listener, in that order, because the profile step reads Reader.
 */
using Android.Content;
using Com.Honeywell.Aidc;

namespace ElbeRix.Flow.Client.Android.NG.Scanner.Intermec;

internal class IntermecScannerFactory : Java.Lang.Object, AidcManager.ICreatedCallback
{
    private readonly IntermecScanner _scanner;
    private readonly IntermecManager _manager;

    public IntermecScannerFactory(IntermecScanner scanner, IntermecManager manager)
    {
        _scanner = scanner;
        _manager = manager;
    }
    
    public void Create()
    {
        AidcManager.Create(_manager.ApplicationContext, this);
    }

    public void OnCreated(AidcManager p0)
    {
        _manager.ScannerManager = p0;
        _manager.Reader = _manager.ScannerManager.CreateBarcodeReader();
        _manager.ProfileManager.SetScannerProfile();
        _manager.Reader.Claim();
        _manager.Reader.AddBarcodeListener(new IntermecBarcodeListener(_scanner));
    }
}
