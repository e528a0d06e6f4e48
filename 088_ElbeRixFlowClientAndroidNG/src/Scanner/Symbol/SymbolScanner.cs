/*
 * Connects the app to the device's scanner service through broadcasts. The constructor sends the
 * profile setup and then registers SymbolBroadcastReceiver for the scan action that the profile is
 * told to broadcast, so scans start arriving at once. DisableScanner unregisters the receiver and
 * EnableScanner registers it again. SetSettings sends barcode plugin parameters as an update to
 * the same named profile, and EditSettings opens the service's own app.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Scanner.Symbol;

internal sealed class SymbolScanner : AndroidAbstractExternalScanner
{
    private readonly SymbolBroadcastReceiver _receiver;
    private readonly IntentFilter _intentFilter;
    private readonly Context _context;
    private readonly SymbolProfileManager _profileManager;

    public SymbolScanner(IUIThreadRunner runner, Application application) 
        : base(runner, application)
    {
        _context = application.ApplicationContext!;
        _profileManager = new SymbolProfileManager(_context);
        _receiver = new SymbolBroadcastReceiver(this);
        // Uses the same resource as the intent_action in SymbolProfileManager, so only the
        // profile's scan broadcasts match this filter.
        _intentFilter = new IntentFilter(_context.Resources!.GetString(Resource.String.symbol_scan_action));
        ReloadProfile();
        EnableScanner();
    }

    public override bool HasSettings => true;

    public override void ReloadProfile()
    {
        _profileManager.SetScannerProfile();
    }

    public override void EditSettings(object context)
    {
        // The context must be an AppCompatActivity, or the cast throws InvalidCastException.
        var activity = (AppCompatActivity) context;
        var intent = _context.PackageManager!.GetLaunchIntentForPackage("com.symbol.datawedge");

        activity.StartActivity(intent);
    }

    public override ScannerSettingsUpdateResult SetSettings(ScannerPreferences preferences)
    {
        // With no preferences nothing is broadcast and the profile is left as it is.
        if (preferences.Symbol.Preferences.Count == 0)
            return ScannerSettingsUpdateResult.NothingToUpdate;
        
        var barcodeProps = new Bundle();
        barcodeProps.PutString("scanner_selection", "auto");
        barcodeProps.PutString("scanner_input_enabled", "true");

        preferences.Symbol.Preferences.ForEach(pair =>
        {
            // Integers go in as ints and strings as they are. Booleans go in as lowercase text:
            // true becomes "True" from ToString and then "true".
            pair.Value.Switch(i => barcodeProps.PutInt(pair.Key, i),
                b => barcodeProps.PutString(pair.Key, b.ToString().ToLower()),
                s => barcodeProps.PutString(pair.Key, s));
        });

        //setting up barcode plugin
        var barcodeConfig = new Bundle();
        barcodeConfig.PutString("PLUGIN_NAME", "BARCODE");
        barcodeConfig.PutString("RESET_CONFIG", "false");
        barcodeConfig.PutBundle("PARAM_LIST", barcodeProps);

        //setting user required configs
        var profileConfig = new Bundle();
        profileConfig.PutBundle("PLUGIN_CONFIG", barcodeConfig);
        profileConfig.PutString("PROFILE_NAME", _context.Resources!.GetString(Resource.String.symbol_scanner_profile_name));
        profileConfig.PutString("PROFILE_ENABLED", "true");
        // UPDATE targets the profile created by SymbolProfileManager under the same resource name;
        // only the BARCODE plugin is sent here.
        profileConfig.PutString("CONFIG_MODE", "UPDATE");

        //setting all the other relevant params
        var appConfig = new Bundle();
        appConfig.PutString("PACKAGE_NAME", _context.PackageName);
        appConfig.PutStringArray("ACTIVITY_LIST", new[] { "*" });
        profileConfig.PutParcelableArray("APP_LIST", new IParcelable[] { appConfig });

        var profileIntent = new Intent();
        profileIntent.SetAction(_context.Resources!.GetString(Resource.String.symbol_profile_createOrUpdateProfile_action));
        profileIntent.PutExtra(_context.Resources!.GetString(Resource.String.symbol_profile_extraName_data), profileConfig);
        _context.SendBroadcast(profileIntent);

        // SendBroadcast does not report whether the receiver applied the settings, so Updated only
        // means the broadcast was sent.
        return ScannerSettingsUpdateResult.Updated;
    }
    
    public override void EnableScanner()
    {
        // Registered as exported so that broadcasts from other apps, such as the scanner service,
        // can reach the receiver.
        ContextCompat.RegisterReceiver(_context, _receiver, _intentFilter, ContextCompat.ReceiverExported);
    }

    public override void DisableScanner()
    {
        // Each disable must follow an enable, because on Android unregistering a receiver that is
        // not registered throws.
        _context.UnregisterReceiver(_receiver);
    }
}
