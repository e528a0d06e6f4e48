/*
 * Requests the AIDC manager and, once it arrives, sets up the shared reader. It creates the
 * reader, applies the stored profile (which needs Reader), claims the reader and attaches a
 * listener that forwards scans. Calling Create again replaces both the manager and the reader.
 */
using System;
using Android.Content;
using AndroidOs = Android.OS;
using Android.Runtime;
using Com.Honeywell.Aidc;

namespace ElbeRix.Flow.Client.Android.MVP.Scanner.Intermec
{
    class IntermecScannerFactory : Java.Lang.Object, AidcManager.ICreatedCallback
    {
        private readonly IntermecScanner _scanner;
        private readonly IntermecManager _manager;

        public IntermecScannerFactory(IntermecScanner scanner, IntermecManager manager)
        {
            _scanner = scanner;
            _manager = manager;
        }

        public void Create() => AidcManager.Create(_manager.ApplicationContext, this);

        public void OnCreated(AidcManager p0)
        {
            _manager.ScannerManager = p0;
            _manager.Reader = _manager.ScannerManager.CreateBarcodeReader();
            _manager.ProfileManager.SetScannerProfile();
            _manager.Reader.Claim();
            _manager.Reader.AddBarcodeListener(new IntermecBarcodeListener(_scanner));
        }
    }
}
