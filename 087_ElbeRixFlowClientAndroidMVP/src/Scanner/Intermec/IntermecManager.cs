/*
 * Holds the state shared by the Intermec classes: the application context and the profile manager,
 * plus the AIDC manager and reader. The AIDC manager and reader stay null until the factory's
 * creation callback sets them, so code that uses Reader must run after that callback.
 */
using Com.Honeywell.Aidc;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using AndroidContent = Android.Content;

namespace ElbeRix.Flow.Client.Android.MVP.Scanner.Intermec
{
    public class IntermecManager
    {
        public AidcManager ScannerManager { get; set; }
        public BarcodeReader Reader { get; set; }

        public AndroidContent::Context ApplicationContext { get; }

        public IntermecProfileManager ProfileManager { get; }

        public IntermecManager(AndroidContent::Context context, IPersistentStorage persistentStorage, ISerializer serializer)
        {
            ApplicationContext = context;
            ProfileManager = new IntermecProfileManager(this, persistentStorage, serializer);
        }
    }
}
