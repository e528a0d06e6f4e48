/*
 * Holds the state shared by the Intermec classes: the application context, a profile manager built
 * over this same instance, and the AIDC manager and barcode reader, which stay null until
 * IntermecScannerFactory sets them.
 */
using Android.Content;
using Com.Honeywell.Aidc;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Scanner.Intermec;

public class IntermecManager
{
    public AidcManager? ScannerManager { get; set; }
    public BarcodeReader? Reader { get; set; }
    public Context ApplicationContext { get; }
    public IntermecProfileManager ProfileManager { get; }

    public IntermecManager(Context context, IPersistentStorage persistentStorage, 
        ISerializer serializer)
    {
        ApplicationContext = context;
        ProfileManager = new(this, persistentStorage, serializer);
    }
}
